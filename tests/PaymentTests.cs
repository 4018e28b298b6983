/*
 * Sends payment results from the platform SDKs and checks which orders reach the game server or
 * the billing web service. The second test switches Consts.PLATFORM between the App Store variants
 * to compare their query parameters and order ids.
 */
using Xunit;

public class PaymentTests : World
{
    [Fact]
    public void PaidPlatformOrdersAreCheckedWithTheGameServer()
    {
        // Results with success false send no check. Only n2 and g2 are checked, which makes two
        // CGPPCheckReq in all.
        Send("OnNdPayResult", """{"success":false,"errorCode":3,"errorStr":"e","orderId":"n1","productId":"1001","productCount":1}""");
        Send("OnGFPayResult", """{"success":false,"errorStr":"e","orderId":"g1"}""");
        Send("OnNdPayResult", """{"success":true,"errorCode":0,"errorStr":"","orderId":"n2","productId":"1001","productCount":1}""");
        Send("OnGFPayResult", """{"success":true,"errorStr":"","orderId":"g2"}""");
        Until(() => Printed("CGPPCheckReq g2") == 1);
        Assert.Equal(1, Printed("CGPPCheckReq n2"));
        Assert.Equal(2, Printed("CGPPCheckReq"));
    }

    [Fact]
    public void AppStorePaymentIsOrderedOnlyWhenTheBillingServiceSaysPaid()
    {
        Consts.PLATFORM = EN_PLATFORM.Platform_AppStore_TW;
        // On the TW platform, the first payment goes to the billing service with pid and pdealno,
        // and its default reply orders nothing. Once PayErrorCode is 1, the order goes out as
        // by3456789012 for pid P123456789012. The GJ platform instead queries by billno and orders
        // with the pid itself.
        string paid = """{"success":true,"iapId":"i","receipt":"r","pdealno":"d1","pid":"P123456789012"}""";
        Send("OnApplePayResult", paid);
        Until(() => Printed("notify to server error") == 1);
        Assert.Equal(1, Printed("GET /pay_order.php?pid=P123456789012&pdealno=d1&time="));
        WebServer.PayErrorCode = 1;
        Send("OnApplePayResult", paid);
        Until(() => Printed("CGOrderReq by3456789012") == 1);
        Consts.PLATFORM = EN_PLATFORM.Platform_AppStore_GJ;
        Send("OnApplePayResult", paid);
        Until(() => Printed("CGOrderReq P123456789012") == 1);
        Assert.Equal(1, Printed("GET /pay_order.php?billno=P123456789012&"));
    }

    [Fact]
    public void RechargePanelShowsProductsOnlyWhenTheirInfoWasGot()
    {
        // A coin change before the panel exists must not fail. The product list stays hidden after
        // unreadable product info, and shows once the info reports success.
        Send("OnPPCoinChange", "");
        Host.Command("open Prefabs/UI/RechargePanel");
        Send("OnGetProductInfo", "not json");
        Send("OnPPCoinChange", "");
        Assert.False(RechargePanel.Instance().transform.Find("productList").gameObject.active);
        Send("OnGetProductInfo", """{"success":true}""");
        Send("OnPPCoinChange", "");
        Assert.True(RechargePanel.Instance().transform.Find("productList").gameObject.active);
    }
}
