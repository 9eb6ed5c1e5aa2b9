schtasks /Change /TN "ASF950 check EXT06" /DISABLE
