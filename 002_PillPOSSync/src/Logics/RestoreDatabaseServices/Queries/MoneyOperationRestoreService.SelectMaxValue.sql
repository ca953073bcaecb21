SELECT ISNULL(MAX(RowVersionValue), 0) FROM [dbo].[MoneyOperation]
