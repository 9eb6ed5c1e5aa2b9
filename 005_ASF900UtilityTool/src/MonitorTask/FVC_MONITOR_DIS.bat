schtasks /Change /TN "ASF950 Fvcheck" /DISABLE
