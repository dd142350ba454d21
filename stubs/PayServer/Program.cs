// Stand-in for the payment servers that the payment controls talk to, which can't be had: the
// sisspay service (GalriNex, DorteLor), the wxpay service (DalreVo) and the merchant-info service, on 127.0.0.1.
// Everything it answers is computed from the request: request_data is decrypted with the private
// half of the key pair in stubs/, orders live in memory by out_trade_no, and a barcode pay over
// 1000.00 waits for the buyer until --wait-seconds (40 by default) after the pay.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

// Three local ports share one OrderBook, and every order and refund call takes its lock first.
// Each request body is parsed into JSON and its request_data is split into fields. Those fields
// find or create the order, falling back to a search by trade number. An order's state comes from
// the clock rather than being stored. A refund is kept under its own request number and can never
// take more than the unrefunded rest. Sisspay replies carry code and msg with amounts in yuan to
// two decimals. Wxpay replies carry return_code and result_code with amounts in fen. The merchant
// endpoint answers with the entry keyed by the last decrypted field. Restarting the process
// empties the book.
var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls("http://127.0.0.1:18917", "http://127.0.0.1:18916", "http://127.0.0.1:18110");
builder.Logging.ClearProviders();
var app = builder.Build();
var waitSeconds = builder.Configuration.GetValue("wait-seconds", 40);
var book = new OrderBook(TimeSpan.FromSeconds(waitSeconds));
var merchants = JsonNode.Parse(Resource("merchants.json")).AsObject();
var rsa = RSA.Create();
rsa.FromXmlString(Resource("rsa_private.xml"));

// Decrypts request_data into the fields that the client's wire copy blanks, or null when it does not decrypt.
string[] Secret(JsonObject req, char separator)
{
    try
    {
        var plain = rsa.Decrypt(Convert.FromBase64String(Str(req, "request_data")), RSAEncryptionPadding.Pkcs1);
        return Encoding.UTF8.GetString(plain).Split(separator);
    }
    catch (Exception)
    {
        return null;
    }
}

// The sisspay wire: request_data holds evmetor_pay_id|out_trade_no|trade_no|total_amount|refund_amount|out_request_no|auth_code.
app.MapPost("/sisspay/{action}", async (string action, HttpRequest http) =>
{
    var req = await Body(http);
    var f = Secret(req, '|');
    if (f != null && action == "WxAddDevConfig")
    {
        var done = new[] { "path", "appid", "subscribeAppid" }.Where(k => Str(req, k) != "").Select(k => k + "=" + Str(req, k)).ToList();
        return done.Count == 0 ? Sis("FAIL", "没有要配置的项") : Sis("SUCCESS", "配置成功：" + string.Join(",", done));
    }
    if (f == null || f.Length < 7)
    {
        return Sis("FAIL", "request_data 解密失败");
    }
    string outTradeNo = f[1], tradeNo = f[2], outRequestNo = f[5], authCode = f[6];
    decimal.TryParse(f[3], out var amount);
    decimal.TryParse(f[4], out var refundAmount);
    lock (book)
    {
        var order = book.Find(outTradeNo, tradeNo);
        switch (action.ToLowerInvariant())
        {
            case "tradepay":
                var way = OrderBook.PayWay(authCode);
                if (way == "")
                    return Sis("FAIL", "付款码无效：" + authCode);
                return Placed(book.Pay(outTradeNo, amount, way, true), "商户单号重复或金额无效");
            case "tradeprecreate":
            case "tradeqr":
            case "tradewxgzh":
                var qrWay = action == "TradeWxGzh" ? "WX" : Str(req, "pay_way").ToUpperInvariant();
                var qr = book.Pay(outTradeNo, amount, qrWay, false);
                if (qr == null)
                    return Sis("FAIL", "商户单号重复或金额无效");
                var ret = SisOrder(qr);
                ret["qr_code"] = "https://qr.pay.example/" + qr.TradeNo;
                if (action == "TradeWxGzh")
                    ret["wft_pay_info"] = new JsonObject { ["appId"] = Str(req, "appid"), ["timeStamp"] = qr.Time.ToString("yyyyMMddHHmmss"), ["package"] = "prepay_id=" + qr.TradeNo, ["signType"] = "RSA" }.ToJsonString();
                return Results.Json(ret);
            case "traderefundquery":
                var found = book.Refunds.GetValueOrDefault(outRequestNo);
                return found == null ? Sis("FAIL", "退款单不存在") : Sis("SUCCESS", "", found.Order.OutTradeNo, found.TradeNo, found.Amount);
        }
        if (order == null)
            return Sis("FAIL", "订单不存在");
        switch (action.ToLowerInvariant())
        {
            case "tradequery":
                return Results.Json(SisOrder(order));
            case "traderefund":
                var refund = book.Refund(order, outRequestNo, refundAmount, out var why);
                return refund == null ? Sis("FAIL", why) : Sis("SUCCESS", "", order.OutTradeNo, refund.TradeNo, refund.Amount);
            case "tradecancel":
            case "tradeclose":
                return book.Close(order, "CLOSED") ? Sis("SUCCESS", "订单已关闭") : Sis("FAIL", "订单已支付，不能撤销或关闭");
        }
    }
    return Sis("FAIL", "不支持的接口：" + action);
});

// The wxpay wire, amounts in fen: request_data holds appid, mch_id, sub_mch_id, key, out_trade_no, total_fee, auth_code, a line each.
app.MapPost("/wxpay/{action}", async (string action, HttpRequest http) =>
{
    var req = await Body(http);
    var f = Secret(req, '\n');
    if (f == null || f.Length < 7)
    {
        return Results.Json(new JsonObject { ["return_code"] = "FAIL", ["return_msg"] = "request_data 解密失败" });
    }
    string outTradeNo = f[4], authCode = f[6];
    decimal amount = (int.TryParse(f[5], out var fee) ? fee : 0) / 100m;
    lock (book)
    {
        var order = book.Find(outTradeNo, Str(req, "transaction_id"));
        switch (action)
        {
            case "micropay":
                var way = OrderBook.PayWay(authCode);
                if (way == "")
                    return Wx("AUTH_CODE_INVALID", "付款码无效：" + authCode);
                var paid = book.Pay(outTradeNo, amount, way, true);
                if (paid == null)
                    return Wx("OUT_TRADE_NO_USED", "商户单号重复或金额无效");
                return paid.State == "PAID" ? WxOrder(paid) : Wx("USERPAYING", "需要用户输入支付密码", paid);
            case "unifiedorder":
                var qr = book.Pay(outTradeNo, amount, "WX", false);
                if (qr == null)
                    return Wx("OUT_TRADE_NO_USED", "商户单号重复或金额无效");
                var ret = WxFields(qr);
                ret["code_url"] = "weixin://wxpay/bizpayurl?pr=" + qr.TradeNo;
                return Results.Json(ret);
        }
        if (order == null)
            return Wx("ORDERNOTEXIST", "订单不存在");
        switch (action)
        {
            case "orderquery":
                return WxOrder(order);
            case "refund":
                decimal refundAmount = (int.TryParse(Str(req, "refund_fee"), out var refundFee) ? refundFee : 0) / 100m;
                var refund = book.Refund(order, Str(req, "out_refund_no"), refundAmount, out var why);
                if (refund == null)
                    return Wx("REFUND_FAIL", why);
                var ret = WxFields(order);
                ret["refund_id"] = refund.TradeNo;
                ret["out_refund_no"] = refund.OutRequestNo;
                ret["refund_fee"] = ((int)(refund.Amount * 100)).ToString();
                ret["refund_status"] = "SUCCESS";
                return Results.Json(ret);
            case "reverse":
            case "closeorder":
                // Here reverse refuses a paid order just as closeorder does. WeChat Pay's reverse,
                // by contrast, also revokes a micropay order that has already been paid.
                return book.Close(order, action == "reverse" ? "REVOKED" : "CLOSED") ? Results.Json(WxFields(order)) : Wx("ORDERPAID", "订单已支付，不能撤销或关闭");
        }
    }
    return Wx("NOT_SUPPORTED", "不支持的接口：" + action);
});

// Merchant info: request_data holds the GMT+8 time and evmetor_pay_id; an unknown id gets no name.
app.MapPost("/api/mchinfo", async (HttpRequest http) =>
{
    var f = Secret(await Body(http), '|');
    var merchant = f == null ? null : merchants[f[^1]];
    return Results.Json(merchant == null ? new JsonObject() : merchant.DeepClone());
});

app.Run();

static string Resource(string name)
{
    using var reader = new StreamReader(typeof(OrderBook).Assembly.GetManifestResourceStream(name));
    return reader.ReadToEnd();
}

static async Task<JsonObject> Body(HttpRequest http)
{
    using var reader = new StreamReader(http.Body, Encoding.UTF8);
    var text = await reader.ReadToEndAsync();
    return JsonNode.Parse(text) as JsonObject ?? new JsonObject();
}

static string Str(JsonObject req, string key)
{
    return req[key] is JsonValue v && v.GetValueKind() != JsonValueKind.Null ? v.ToString() : "";
}

static IResult Sis(string code, string msg, string outTradeNo = null, string tradeNo = null, decimal? amount = null)
{
    return Results.Json(new JsonObject { ["code"] = code, ["msg"] = msg, ["out_trade_no"] = outTradeNo, ["trade_no"] = tradeNo, ["total_amount"] = amount?.ToString("F2") });
}

static JsonObject SisOrder(Order order)
{
    var status = order.State switch { "PAID" => "TRADE_SUCCESS", "WAITING" => "WAIT_BUYER_PAY", _ => "TRADE_CLOSED" };
    return new JsonObject
    {
        ["code"] = "SUCCESS", ["msg"] = "", ["out_trade_no"] = order.OutTradeNo, ["trade_no"] = order.TradeNo,
        ["total_amount"] = order.Amount.ToString("F2"), ["trade_status"] = status, ["pay_way"] = order.PayWay,
        ["trade_time"] = order.Time.ToString("yyyy-MM-dd HH:mm:ss"),
    };
}

static IResult Placed(Order order, string why)
{
    return order == null ? Sis("FAIL", why) : Results.Json(SisOrder(order));
}

static JsonObject WxFields(Order order)
{
    var state = order.State switch
    {
        "PAID" => order.Refunded > 0 ? "REFUND" : "SUCCESS",
        "WAITING" => order.Barcode ? "USERPAYING" : "NOTPAY",
        _ => order.State,
    };
    return new JsonObject
    {
        ["return_code"] = "SUCCESS", ["return_msg"] = "OK", ["result_code"] = "SUCCESS", ["out_trade_no"] = order.OutTradeNo,
        ["transaction_id"] = order.TradeNo, ["total_fee"] = ((int)(order.Amount * 100)).ToString(), ["trade_state"] = state,
        ["time_end"] = order.State == "PAID" ? order.PaidAt.ToString("yyyyMMddHHmmss") : "",
    };
}

static IResult WxOrder(Order order)
{
    return Results.Json(WxFields(order));
}

static IResult Wx(string errCode, string errDes, Order order = null)
{
    var ret = order == null ? new JsonObject { ["return_code"] = "SUCCESS", ["return_msg"] = "OK" } : WxFields(order);
    ret["result_code"] = "FAIL";
    ret["err_code"] = errCode;
    ret["err_code_des"] = errDes;
    return Results.Json(ret);
}

class Order
{
    public string OutTradeNo, TradeNo, PayWay;
    public decimal Amount, Refunded;
    public bool Barcode;
    public DateTime Time, PaidAt;
    public string ClosedAs;

    /// <summary>WAITING until PaidAt, then PAID; CLOSED or REVOKED once closed.</summary>
    public string State => ClosedAs ?? (DateTime.Now >= PaidAt ? "PAID" : "WAITING");
}

class Refund
{
    public Order Order;
    public string OutRequestNo, TradeNo;
    public decimal Amount;
}

class OrderBook(TimeSpan wait)
{
    readonly Dictionary<string, Order> orders = new();
    public readonly Dictionary<string, Refund> Refunds = new();
    int serial;

    /// <summary>The pay way of a pay code by its first two digits: WX 10-15, ALI 25-30, else none.</summary>
    public static string PayWay(string authCode)
    {
        var prefix = authCode.Length >= 2 && int.TryParse(authCode[..2], out var p) ? p : 0;
        return prefix is >= 10 and <= 15 ? "WX" : prefix is >= 25 and <= 30 ? "ALI" : "";
    }

    public Order Find(string outTradeNo, string tradeNo)
    {
        return orders.GetValueOrDefault(outTradeNo ?? "") ?? orders.Values.FirstOrDefault(o => tradeNo != "" && o.TradeNo == tradeNo);
    }

    /// <summary>A new order: a barcode pay up to 1000.00 is paid at once; a larger one and a QR order wait.</summary>
    public Order Pay(string outTradeNo, decimal amount, string payWay, bool barcode)
    {
        if (outTradeNo == "" || amount <= 0 || orders.ContainsKey(outTradeNo))
            return null;
        var now = DateTime.Now;
        var order = new Order
        {
            OutTradeNo = outTradeNo, TradeNo = NewTradeNo(now), PayWay = payWay, Amount = amount, Barcode = barcode,
            Time = now, PaidAt = barcode && amount <= 1000m ? now : now + wait,
        };
        orders[outTradeNo] = order;
        return order;
    }

    public Refund Refund(Order order, string outRequestNo, decimal amount, out string why)
    {
        why = order.State != "PAID" ? "订单未支付" : amount <= 0 ? "退款金额无效" : amount > order.Amount - order.Refunded ? "退款金额超过可退金额"
            : outRequestNo == "" || Refunds.ContainsKey(outRequestNo) ? "退款单号为空或重复" : null;
        if (why != null)
            return null;
        order.Refunded += amount;
        var refund = new Refund { Order = order, OutRequestNo = outRequestNo, TradeNo = NewTradeNo(DateTime.Now), Amount = amount };
        Refunds[outRequestNo] = refund;
        return refund;
    }

    /// <summary>Closes an order that is not paid; false for a paid one.</summary>
    public bool Close(Order order, string closedAs)
    {
        if (order.State == "PAID")
            return false;
        order.ClosedAs ??= closedAs;
        return true;
    }

    string NewTradeNo(DateTime now)
    {
        return now.ToString("yyyyMMddHHmmss") + (++serial).ToString("D6");
    }
}
