schtasks /Change /TN "ASF950 check BRK01" /ENABLE
