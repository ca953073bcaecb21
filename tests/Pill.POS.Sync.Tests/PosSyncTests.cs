/*
 * Runs single POS sync services and write services against the local database and the StandIns
 * fixture. Push tests seed an unsent row, call Syncronize, and then check that the newest body
 * posted to the service's path contains the row's Guid and that the row is flagged as sent. Pull
 * tests seed one local row with a RowVersion and check that the rows pulled from the head office
 * land after it. One test writes a nested offer through three insert services, and the last one
 * runs a job more times than the connection pool holds.
 */
using Dapper;
using Pill.POS.Sync.Logics.Jobs.Actions;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.POS;
using Pill.POS.Sync.Logics.Services.Operations;
using Pill.POS.Sync.Logics.Services.POS;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class PosSyncTests
    {
        private readonly StandIns standIns;

        public PosSyncTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void AssortmentExclusionsChangedOnTheTillArePostedAndMarkedSent()
        {
            standIns.RegisterTill();
            // A fresh Guid lets the test find this row in the posted body, whatever earlier runs
            // posted.
            var exclusion = Guid.NewGuid();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM AssortmentExclusion");
                connection.Execute("INSERT INTO AssortmentExclusion (AssortmentExclusionGuid, ShopSapCode, ItemSapCode) VALUES (@exclusion, 'A001', 'P0002')", new { exclusion });

                var result = new AssortmentExclusionService(TokenManager.GetToken()).Syncronize(SyncGroup.Other);

                Assert.True(result.IsSuccess, result.Message.ToString());
                // The newest body posted to UpdateAssortmentExclusion must contain the seeded
                // row's Guid.
                Assert.Contains(exclusion.ToString(), Stored.Bodies(standIns, "UpdateAssortmentExclusion").Last());
                // The row counts as sent once OperationDateTime is set, and the only row with it
                // set must be the seeded one.
                Assert.Equal("P0002", connection.QueryFirst<string>("SELECT ItemSapCode FROM AssortmentExclusion WHERE OperationDateTime IS NOT NULL"));
            }
        }

        [Fact]
        public void StopListPagesFromTheHighestLocalVersion()
        {
            standIns.RegisterTill();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM ProductStopListGroupDayItem");
                // The local row at RowVersion 1 is the highest local version, the point the
                // service pages from.
                connection.Execute("INSERT INTO ProductStopListGroupDayItem (ProductStopListItemGuid, ProductSapCode, RowVersion) VALUES (@id, 'P0009', 1)", new { id = Guid.NewGuid() });

                var result = new ProductStopListService(TokenManager.GetToken()).Syncronize(SyncGroup.Other);

                Assert.True(result.IsSuccess, result.Message.ToString());
                // Ordered by RowVersion, the local row stays first and the two pulled rows follow
                // it, so both carry versions above 1.
                Assert.Equal(new[] { "P0009", "P0001", "P0002" }, connection.Query<string>("SELECT ProductSapCode FROM ProductStopListGroupDayItem ORDER BY RowVersion"));
            }
        }

        [Fact]
        public void NotificationsNewerThanTheLocalOnesArePulled()
        {
            standIns.RegisterTill();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM PosNotification");
                // The local notification at RowVersion 2 must be kept, and anything pulled must
                // sort after it.
                connection.Execute("INSERT INTO PosNotification (PosNotificationGuid, NotificationContent, RowVersion) VALUES (@id, 'Old', 2)", new { id = Guid.NewGuid() });

                var result = new PosNotificationService(TokenManager.GetToken()).Syncronize(SyncGroup.Other);

                Assert.True(result.IsSuccess, result.Message.ToString());
                // Only the newer notification is added, after the old row and not in place of it.
                Assert.Equal(new[] { "Old", "New price list" }, connection.Query<string>("SELECT NotificationContent FROM PosNotification ORDER BY RowVersion"));
            }
        }

        [Fact]
        public void RetailIncentivesArePulledAndTheirEventMarkedFinished()
        {
            standIns.RegisterTill();
            using (var connection = Stored.Database())
            {
                // Both tables are cleared so the incentive and its event can only come from this
                // sync.
                connection.Execute("DELETE FROM POS.PS_RETAIL_INCENTIVE");
                connection.Execute("DELETE FROM RetailEvent");

                var result = new RetailIncentiveService(TokenManager.GetToken()).Syncronize(SyncGroup.Other);

                Assert.True(result.IsSuccess, result.Message.ToString());
                // The incentive must be saved under its event ID, and the same event must then be
                // flagged IsSyncFinished.
                Assert.Equal("May discount", connection.QueryFirst<string>("SELECT Description FROM POS.PS_RETAIL_INCENTIVE WHERE RetailEventID = 'RE0001'"));
                Assert.True(connection.QueryFirst<bool>("SELECT IsSyncFinished FROM RetailEvent WHERE RetailEventID = 'RE0001'"));
            }
        }

        [Fact]
        public void RetailIncentiveOffersAreWrittenWithTheirBuyAndGetParts()
        {
            // Each child holds its parent's Guid: offer to buy to buyGroup to its product, and
            // offer to get to getGroup to its product.
            Guid offer = Guid.NewGuid(), buy = Guid.NewGuid(), buyGroup = Guid.NewGuid(), get = Guid.NewGuid(), getGroup = Guid.NewGuid();
            var item = new RetailIncentiveOffer
            {
                RetailIncentiveOfferGuid = offer, RetailIncentiveGuid = Guid.NewGuid(), ID = "OF1", AlternativeRetailIncentiveOfferID = "ALT1", Description = "2 for 1",
                RetailIncentiveOfferBuyList = new List<RetailIncentiveOfferBuy>
                {
                    new RetailIncentiveOfferBuy
                    {
                        // The expression type code is a char, and the assertion below reads it
                        // back as the one-character string "A".
                        RetailIncentiveOfferBuyGuid = buy, RetailIncentiveOfferGuid = offer, AndOrBusinessRuleExpressionTypeCode = 'A',
                        RetailIncentiveOfferBuyProductGroupList = new List<RetailIncentiveOfferBuyProductGroup>
                        {
                            new RetailIncentiveOfferBuyProductGroup
                            {
                                RetailIncentiveOfferBuyProductGroupGuid = buyGroup, RetailIncentiveOfferBuyGuid = buy, RequirementQuantityDecimalValue = 2,
                                RetailIncentiveOfferBuyProductGroupProductList = new List<RetailIncentiveOfferBuyProductGroupProduct>
                                {
                                    new RetailIncentiveOfferBuyProductGroupProduct { RetailIncentiveOfferBuyProductGroupProductGuid = Guid.NewGuid(), RetailIncentiveOfferBuyProductGroupGuid = buyGroup, InternalID = "P0001", StandardID = "4780000000011", UnitCode = "PCE" }
                                }
                            }
                        }
                    }
                },
                // The Get parts go to procedures, which get every member; Dapper cannot send a list of objects,
                // so a Get part is written with an empty group list, and its groups on their own below.
                RetailIncentiveOfferGetList = new List<RetailIncentiveOfferGet>
                {
                    new RetailIncentiveOfferGet { RetailIncentiveOfferGetGuid = get, RetailIncentiveOfferGuid = offer, AndOrBusinessRuleExpressionTypeCode = 'A', DiscountPercent = 50, RetailIncentiveOfferGetProductGroupList = new List<RetailIncentiveOfferGetProductGroup>() }
                }
            };
            // The Get group and its product are built apart from the offer, to be written by their
            // own services.
            var group = new RetailIncentiveOfferGetProductGroup { RetailIncentiveOfferGetProductGroupGuid = getGroup, RetailIncentiveOfferGetGuid = get, DiscountPercent = 50, RetailIncentiveOfferGetProductGroupProductList = new List<RetailIncentiveOfferGetProductGroupProduct>() };
            var product = new RetailIncentiveOfferGetProductGroupProduct { RetailIncentiveOfferGetProductGroupProductGuid = Guid.NewGuid(), RetailIncentiveOfferGetProductGroupGuid = getGroup, InternalID = "P0002", StandardID = "4780000000028", UnitCode = "PCE" };

            // The offer and its parts are written first, then the Get group, then its product, so
            // each parent comes before its child.
            new RetailIncentiveOfferService().InsertOrUpdateObjects(item);
            new InsertRetailIncentiveOfferGetProductGroupService().InsertOrUpdateObjects(group);
            new InsertRetailIncentiveOfferGetProductGroupProductService().InsertOrUpdateObjects(product);

            using (var connection = Stored.Database())
            {
                // Each assertion reads one table by its parent's Guid and checks one value per
                // level of the graph.
                Assert.Equal("2 for 1", connection.QueryFirst<string>("SELECT Description FROM POS.PS_RETAIL_INCENTIVE_OFFER WHERE RetailIncentiveOfferGuid = @offer", new { offer }));
                Assert.Equal("A", connection.QueryFirst<string>("SELECT AndOrBusinessRuleExpressionTypeCode FROM POS.PS_RETAIL_INCENTIVE_OFFER_BUY WHERE RetailIncentiveOfferGuid = @offer", new { offer }));
                Assert.Equal(2m, connection.QueryFirst<decimal>("SELECT RequirementQuantityDecimalValue FROM POS.PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP WHERE RetailIncentiveOfferBuyGuid = @buy", new { buy }));
                Assert.Equal("4780000000011", connection.QueryFirst<string>("SELECT StandardID FROM POS.PS_RETAIL_INCENTIVE_OFFER_BUY_PRODUCT_GROUP_PRODUCT WHERE RetailIncentiveOfferBuyProductGroupGuid = @buyGroup", new { buyGroup }));
                Assert.Equal(50m, connection.QueryFirst<decimal>("SELECT DiscountPercent FROM POS.PS_RETAIL_INCENTIVE_OFFER_GET WHERE RetailIncentiveOfferGuid = @offer", new { offer }));
                // The Get group row must point back to the get part's Guid.
                Assert.Equal(get, connection.QueryFirst<Guid>("SELECT RetailIncentiveOfferGetGuid FROM POS.PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP WHERE RetailIncentiveOfferGetProductGroupGuid = @getGroup", new { getGroup }));
                Assert.Equal("4780000000028", connection.QueryFirst<string>("SELECT StandardID FROM POS.PS_RETAIL_INCENTIVE_OFFER_GET_PRODUCT_GROUP_PRODUCT WHERE RetailIncentiveOfferGetProductGroupGuid = @getGroup", new { getGroup }));
            }
        }

        [Fact]
        public void ProductOrdersArePostedAndMarkedSynced()
        {
            standIns.RegisterTill();
            var order = Guid.NewGuid();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM Doc.Header");
                // The order row is seeded with a fresh Guid and, by default, not yet synced.
                connection.Execute("INSERT INTO Doc.Header (ProductOrderGuid, BusinessPartnerSapCode, SapCode, Name, Quantity) VALUES (@order, 'A001', 'P0001', 'Paracetamol 500 mg', 3)", new { order });

                var result = new ProductOrderService(TokenManager.GetToken()).Syncronize(SyncGroup.ProductReferences);

                Assert.True(result.IsSuccess, result.Message.ToString());
                // The newest body posted to api/documents/productOrder must contain the order's
                // Guid.
                Assert.Contains(order.ToString(), Stored.Bodies(standIns, "api/documents/productOrder").Last());
                // Only one row was seeded, so QueryFirst reads its flag.
                Assert.True(connection.QueryFirst<bool>("SELECT IsSynced FROM Doc.Header"));
            }
        }

        [Fact]
        public void MoneyOperationsArePostedOneByOneAndMarkedSynced()
        {
            standIns.RegisterTill();
            var operation = Guid.NewGuid();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM MoneyOperation");
                // The same Guid fills both MoneyOperationGuid and DocumentShiftGuid.
                connection.Execute(@"INSERT INTO MoneyOperation (MoneyOperationGuid, ShopSapCode, CashNumber, ShiftNumber, DocumentShiftGuid, OperationNumber,
                    BeginTime, EndTime, CashierName, OperationType, Amount) VALUES (@operation, 'A001', 1, 3, @operation, 1, GETDATE(), GETDATE(), 'kassa', 1, 1000)", new { operation });

                var result = new MoneyOperationService(TokenManager.GetToken()).Syncronize(SyncGroup.Documents);

                Assert.True(result.IsSuccess, result.Message.ToString());
                // The newest body posted to MoneyOperation/Create must contain the operation's
                // Guid.
                Assert.Contains(operation.ToString(), Stored.Bodies(standIns, "MoneyOperation/Create").Last());
                Assert.True(connection.QueryFirst<bool>("SELECT IsSync FROM MoneyOperation"));
            }
        }

        [Fact]
        public void LocalProceduresAreCreatedWhenMissingAndRunOnEverySync()
        {
            using (var connection = Stored.Database())
            {
                // Drops the procedure so the first run has to create it.
                connection.Execute("DROP PROCEDURE IF EXISTS dbo.ExecuteLocalProcedures");

                var first = ExecuteLocalProceduresJob.TryExecute();
                // The second run finds the procedure already there and only runs it.
                var second = ExecuteLocalProceduresJob.TryExecute();
                // More runs than the connection pool holds (100): each run gives its connections back.
                for (var i = 0; i < 100; i++)
                    Assert.True(ExecuteLocalProceduresJob.TryExecute().IsSuccess, "run " + i);

                Assert.True(first.IsSuccess, first.Message.ToString());
                Assert.True(second.IsSuccess, second.Message.ToString());
                // Exactly one routine with that name must exist after all the runs.
                Assert.Equal(1, connection.QueryFirst<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.ROUTINES WHERE ROUTINE_NAME = 'ExecuteLocalProcedures'"));
            }
        }
    }
}
