schtasks /Change /TN "ASF950 check BRK03" /ENABLE
