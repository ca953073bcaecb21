MERGE [dbo].[MoneyOperation] AS t
USING (VALUES (@MoneyOperationGuid, @ParentOperationGuid, @ShopSapCode, @SignedDate, @CashNumber, @ShiftNumber, @DocumentShiftGuid,
    @OperationNumber, @BeginTime, @EndTime, @CashierName, @OperationType, @Amount, @RowVersionValue))
    s (MoneyOperationGuid, ParentOperationGuid, ShopSapCode, SignedDate, CashNumber, ShiftNumber, DocumentShiftGuid,
    OperationNumber, BeginTime, EndTime, CashierName, OperationType, Amount, RowVersionValue)
ON t.MoneyOperationGuid = s.MoneyOperationGuid
WHEN MATCHED THEN UPDATE SET ParentOperationGuid = s.ParentOperationGuid, ShopSapCode = s.ShopSapCode, SignedDate = s.SignedDate,
    CashNumber = s.CashNumber, ShiftNumber = s.ShiftNumber, DocumentShiftGuid = s.DocumentShiftGuid, OperationNumber = s.OperationNumber,
    BeginTime = s.BeginTime, EndTime = s.EndTime, CashierName = s.CashierName, OperationType = s.OperationType, Amount = s.Amount,
    RowVersionValue = s.RowVersionValue
WHEN NOT MATCHED THEN INSERT (MoneyOperationGuid, ParentOperationGuid, ShopSapCode, SignedDate, CashNumber, ShiftNumber, DocumentShiftGuid,
    OperationNumber, BeginTime, EndTime, CashierName, OperationType, Amount, RowVersionValue, IsSync)
    VALUES (s.MoneyOperationGuid, s.ParentOperationGuid, s.ShopSapCode, s.SignedDate, s.CashNumber, s.ShiftNumber, s.DocumentShiftGuid,
    s.OperationNumber, s.BeginTime, s.EndTime, s.CashierName, s.OperationType, s.Amount, s.RowVersionValue, 1);
