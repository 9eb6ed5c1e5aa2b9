schtasks /Change /TN "ASF950 check MSM" /DISABLE
