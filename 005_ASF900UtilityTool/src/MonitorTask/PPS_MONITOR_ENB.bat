schtasks /Change /TN "ASF950 check PPS" /ENABLE
