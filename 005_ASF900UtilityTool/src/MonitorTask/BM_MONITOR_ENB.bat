schtasks /Change /TN "ASF950 check BM" /ENABLE
