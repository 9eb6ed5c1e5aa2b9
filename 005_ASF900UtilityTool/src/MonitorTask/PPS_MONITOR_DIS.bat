schtasks /Change /TN "ASF950 check PPS" /DISABLE
