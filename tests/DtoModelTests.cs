/*
 * Checks the DTO layer's JSON contract through Newtonsoft.Json. It covers which entity fields stay
 * out of serialized output, how nested sale lines, flavors and payments survive a round trip, and
 * what response types fill in when the server leaves fields out. It also checks how the user
 * context picks its clock and that cloning a member category gives a separate copy. JSON is read
 * back as JObject so the tests can assert whether a property is present at all, not just what it
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaFen.Restaurant.Common.Enumerations;
using MellaFen.Restaurant.DtoModel;
using MellaFen.Restaurant.DtoModel.Entities;
using MellaFen.Restaurant.DtoModel.Enumerations;
using MellaFen.Restaurant.DtoModel.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class DtoModelTests
    {
        [Fact]
        public void BillGoesToJsonAndBackWithoutTheIgnoredFields()
        {
            // The package line carries both a nested PackageDetails line and a FlavorList entry,
            // so the ignore rules are checked at every level of nesting and not only on the
            // top-level object.
            SaleFlow package = new SaleFlow
            {
                Id = 7, HexId = "A1", RowNo = 1, ItemId = 70, HexItemId = "46", Price = 30m, Qty = 1, Amount = 32m, ItemType = ItemItemType.Package,
                PackageDetailsTotalPrice = 30m, DiscountType = PosDiscountType.Member,
                PackageDetails = new List<SaleFlow> { new SaleFlow { Id = 8, HexId = "A2", ItemId = 71, HexItemId = "47", Qty = 2 } },
                FlavorList = new List<SaleFlavor> { new SaleFlavor { Id = 9, HexId = "F1", Name = "加辣", Price = 2m } },
            };
            Bill bill = new Bill
            {
                HexId = "B1", BillNo = "0001", SaleWay = PosSaleWay.Return, MemberId = 42, HexMemberId = "2A", SaleMoney = 32m,
                SaleFlows = new List<SaleFlow> { package },
                PayFlows = new List<PayFlow> { new PayFlow { RowNo = 1, PayFlag = PosPayFlag.Refund, PaymentCode = PosPayWay.AliPay, PayAmt = 32m } },
            };

            // Parsing into a JObject instead of deserializing makes an omitted property come back
            // as null from the indexer. That null is what the Assert.Null checks below rely on.
            JObject json = JObject.Parse(JsonConvert.SerializeObject(bill));
            JObject line = (JObject)json["SaleFlows"][0];
            // The numeric MemberId is kept out of the JSON, while its hex form, HexMemberId, is
            // written in its place.
            Assert.Null(json["MemberId"]);
            Assert.Equal("2A", (string)json["HexMemberId"]);
            Assert.Null(line["Id"]);
            Assert.Null(line["ItemId"]);
            Assert.Null(line["PackageDetailsTotalPrice"]);
            Assert.Null(line["FlavorList"][0]["Id"]);
            Assert.Null(line["PackageDetails"][0]["Id"]);
            Assert.Equal("47", (string)line["PackageDetails"][0]["HexItemId"]);

            // Deserializing the trimmed JSON brings the numeric ids back as their defaults, null
            // for MemberId and 0 for ItemId, because the text never carried them. Hex ids, enum
            // values and the nested package, flavor and pay lists still come back intact.
            Bill back = JsonConvert.DeserializeObject<Bill>(json.ToString());
            Assert.Null(back.MemberId);
            Assert.Equal(PosSaleWay.Return, back.SaleWay);
            Assert.Equal("46", back.SaleFlows[0].HexItemId);
            Assert.Equal(0, back.SaleFlows[0].ItemId);
            Assert.Equal(ItemItemType.Package, back.SaleFlows[0].ItemType);
            Assert.Equal("A2", back.SaleFlows[0].PackageDetails[0].HexId);
            Assert.Equal("加辣", back.SaleFlows[0].FlavorList[0].Name);
            Assert.Equal(PosPayFlag.Refund, back.PayFlows[0].PayFlag);
        }

        [Fact]
        public void DeviceAndBranchSettingsKeepTheirLocalFieldsOutOfJson()
        {
            // Properties() yields names in serialization order. This lets the branch assertion
            // below check both which names appear and in what sequence.
            string[] printer = JObject.FromObject(new BillPrinter { Id = 1, Name = "P" }).Properties().Select(p => p.Name).ToArray();
            string[] display = JObject.FromObject(new PosDisplay { Id = 1, SoundFunc = 1, SoundCmd1 = "x" }).Properties().Select(p => p.Name).ToArray();
            string[] branch = JObject.FromObject(new Branch { Id = 1, Code = "01", Phone = "123" }).Properties().Select(p => p.Name).ToArray();

            Assert.DoesNotContain("Id", printer);
            Assert.Contains("Name", printer);
            Assert.Empty(display.Where(n => n == "Id" || n.StartsWith("Sound")));
            // The exact sequence shows two things: Phone is left out even though it was set, and
            // Name is written even though it was never assigned.
            Assert.Equal(new[] { "Id", "Code", "Name" }, branch);
        }

        [Fact]
        public void ResponsesReadFromTheServersJson()
        {
            // A reply without a Code property reads as FAILED, so leaving Code out is never taken
            // as success. An explicit 0 maps to SUCCESS.
            Assert.Equal(VALUES.FAILED, JsonConvert.DeserializeObject<ApiResponse>("{\"Message\":\"x\"}").Code);
            Assert.Equal(VALUES.SUCCESS, JsonConvert.DeserializeObject<ApiResponse>("{\"Code\":0}").Code);

            SysparmResponse sysparm = JsonConvert.DeserializeObject<SysparmResponse>("{\"Code\":0,\"BillPrintTitle\":\"T\"}");
            // CurrencyUnit and CurrencyUnitIsPrefix keep their defaults when the JSON lacks them,
            // and a value that is present replaces the default.
            Assert.Equal("元", sysparm.CurrencyUnit);
            Assert.Equal("N", sysparm.CurrencyUnitIsPrefix);
            Assert.Equal("$", JsonConvert.DeserializeObject<SysparmResponse>("{\"CurrencyUnit\":\"$\"}").CurrencyUnit);

            // In a paged reply, Total counts every matching entity (30 here) and Count counts only
            // the entries in this page (2). CategoryId is nullable, so a JSON null comes through
            // as null rather than 0.
            DtoEntityListResponse<Item> page = JsonConvert.DeserializeObject<DtoEntityListResponse<Item>>(
                "{\"Code\":0,\"Total\":30,\"Count\":2,\"PartialEntityList\":[{\"Id\":1,\"ItemName\":\"A\",\"CategoryId\":null},{\"Id\":2,\"ItemName\":\"B\",\"CategoryId\":5}]}");
            Assert.Equal(30, page.Total);
            Assert.Equal(2, page.Count);
            Assert.Null(page.PartialEntityList[0].CategoryId);
            Assert.Equal(5, page.PartialEntityList[1].CategoryId);
        }

        [Fact]
        public void NowZoneTimeIsTheTimeInTheContextsZone()
        {
            // The Tokyo reference time is converted from UTC through the named zone. The 5-second
            // window allows for the clock moving between this line and the context's own reading.
            DateTime tokyo = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Asia/Tokyo"));

            // With no TimeZone set, and with an unknown zone id, NowZoneTime falls back to local
            // machine time and does not throw.
            Assert.InRange((new CloudRestClientUserContext().NowZoneTime - DateTime.Now).TotalSeconds, -5, 5);
            Assert.InRange((new CloudRestClientUserContext { TimeZone = "Asia/Tokyo" }.NowZoneTime - tokyo).TotalSeconds, -5, 5);
            Assert.InRange((new CloudRestClientUserContext { TimeZone = "No/Such_Zone" }.NowZoneTime - DateTime.Now).TotalSeconds, -5, 5);
        }

        [Fact]
        public void MemberCategoryCloneIsEqualAndSeparate()
        {
            MemberCategory category = new MemberCategory { Id = 3, Name = "金卡", DiscountRate = 90, IsCountScore = "Y" };

            // Clone returns object, hence the cast. Renaming the clone and then checking the
            // original's Name proves the two objects are separate, while Id, DiscountRate and
            // IsCountScore were copied across.
            MemberCategory clone = (MemberCategory)category.Clone();
            clone.Name = "银卡";

            Assert.NotSame(category, clone);
            Assert.Equal(3, clone.Id);
            Assert.Equal(90, clone.DiscountRate);
            Assert.Equal("Y", clone.IsCountScore);
            Assert.Equal("金卡", category.Name);
        }
    }
}
