schtasks /Change /TN "ASF950 check IOM" /DISABLE
