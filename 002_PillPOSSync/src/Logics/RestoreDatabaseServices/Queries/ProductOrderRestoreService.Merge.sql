MERGE [Doc].[Header] AS t
USING (VALUES (@ProductOrderGuid, @BusinessPartnerSapCode, @SapCode, @Name, @Quantity, @RowVersionValue))
    s (ProductOrderGuid, BusinessPartnerSapCode, SapCode, Name, Quantity, RowVersionValue)
ON t.ProductOrderGuid = s.ProductOrderGuid
WHEN MATCHED THEN UPDATE SET BusinessPartnerSapCode = s.BusinessPartnerSapCode, SapCode = s.SapCode, Name = s.Name,
    Quantity = s.Quantity, RowVersionValue = s.RowVersionValue
WHEN NOT MATCHED THEN INSERT (ProductOrderGuid, BusinessPartnerSapCode, SapCode, Name, Quantity, RowVersionValue, IsSynced)
    VALUES (s.ProductOrderGuid, s.BusinessPartnerSapCode, s.SapCode, s.Name, s.Quantity, s.RowVersionValue, 1);
