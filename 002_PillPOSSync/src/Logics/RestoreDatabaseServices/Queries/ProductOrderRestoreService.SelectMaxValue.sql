SELECT ISNULL(MAX(RowVersionValue), 0) FROM [Doc].[Header]
