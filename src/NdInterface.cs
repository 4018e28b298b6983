/*
 * Receives string callbacks from native login, payment, device and recording code, decodes each
 * one as JSON with MiniJSON, and turns the result into stored values, network packets or HTTP
 * requests. Login callbacks store the nickname, the platform user id and the login type in
 * StoredData, then send a CGNewLoginReq through LGNetManager with a JSON payload of Platform, Id
 * or Uin, Session and ClientType. The store payment path shares nowOrderId and nowPaymentGetStr:
 * OnApplePayResult builds the query string, SendPaymentCompleteToElvevex sends it, and
 * WaitForRequest reads the reply and sends the order request. Voice messages go from a recorder
 * callback through UploadAmrFileToWeb and UploadFileCo to SendVoiceToServer. On Android, Update
 * also shows a quit dialog when back or home is pressed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

// All js calls back in format: message is json-wrapped object.
public class NdInterface : MonoBehaviour
{
    /// <summary>
    /// Holds the quit dialog that Update creates. While it is set, further key presses create no
    /// second dialog. OnClickCancel and OnClickOK clear it.
    /// </summary>
    private GameObject showDialogObj = null;
    /// <summary>
    /// Order id of the payment in progress. The pay result callbacks set it, and WaitForRequest
    /// uses it and then empties it once the server confirms.
    /// </summary>
    private string nowOrderId = string.Empty;
    /// <summary>
    /// Query string that OnApplePayResult builds and that is appended to the stored pay order URL.
    /// SendPaymentCompleteToElvevex sends nothing while it is null or empty.
    /// </summary>
    private string nowPaymentGetStr = string.Empty;
    /// <summary>
    /// Assigned in Awake, so Instance() returns null until this component has awoken. A second copy
    /// that awakes later replaces the reference.
    /// </summary>
    private static NdInterface instance = null;

    void Awake()
    {
        instance = this;
    }
    
    public static NdInterface Instance()
    {
        return instance;
    }

    void Start()
    {
        // Keeps this object alive across scene loads, so callbacks aimed at it still find a
        // receiver after a level change.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 91平台登录回调
    /// </summary>
    /// <param name="message"></param>
    public void OnNdLoginSuccess(string message)
    {
        // Expects JSON with loggerType, uin, nickName, checkSum and sessionId. Null or empty input
        // is ignored.
        Debug.Log("[NdLogin ret] Converting to json: " + message);
        
        if (string.IsNullOrEmpty(message))
            return;

        var ndRes = MiniJSON.jsonDecode(message) as IDictionary;
        if (ndRes == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }
        
        int ndLoggerType = int.Parse(ndRes["loggerType"].ToString());
        string uin = ndRes["uin"].ToString();
        string nickName = ndRes["nickName"].ToString();
        string checkSum = ndRes["checkSum"].ToString();
        string sessionId = ndRes["sessionId"].ToString();
        
        // The uin and checkSum are kept so that OnNdLeavePlatform can later compare the checksum
        // and send the uin with a name change.
        StoredData.Instance().StoreKeyValue(Consts.Store_NickName, nickName);
        StoredData.Instance().StoreKeyValue(Consts.Store_91_Uin, uin);
        StoredData.Instance().StoreKeyValue(Consts.Store_91_CheckSum, checkSum);
        

        // Unlike the other login callbacks, this payload carries the sessionId from the callback
        // and uses the key Uin rather than Id.
        Hashtable hashData = new Hashtable();
        hashData["Platform"] = "" + (int)EN_PLATFORM.Platform_91;
        hashData["Uin"] = uin;
        hashData["Session"] = sessionId;
        hashData["ClientType"] = "" + (int)Consts.PLATFORM;
        // Every login callback writes its own platform value to this same key, so the last
        // successful callback decides the stored login type.
        StoredData.Instance().StoreKeyValue(Consts.Store_LoginType, "" + (int)EN_PLATFORM.Platform_91);
        PacketBuilder opb = new PacketBuilder();
        // CGNewLoginReq fills the builder, and the builder's GetPacket result is sent along with
        // it. The first argument is the same in every login callback here.
        LGNetManager.Instance().SendData(opb.CGNewLoginReq(3, MiniJSON.jsonEncode(hashData)), opb.GetPacket());
    }

    /// <summary>
    /// UC登录回调(H5)
    /// </summary>
    /// <param name="sid"></param>
    public void OnCheckUCLoginBySid(string sid)
    {
        // Only the query part is built here. The sid is appended as given, so sid abc gives
        // Consts.LOGIN_SID_CHECK followed by sessionId=abc.
        string paraStr = "sessionId=" + sid;
        
        Debug.Log("sessionId:" + sid);

        WWW www = new WWW(Consts.LOGIN_SID_CHECK + paraStr);
        // The check runs as a coroutine so the request can finish across frames. This method
        // returns at once, and login continues only in WaitForRequest_CheckLoginInfo.
        StartCoroutine(WaitForRequest_CheckLoginInfo(www));
        
    }

    private IEnumerator WaitForRequest_CheckLoginInfo(WWW www)
    {
        Debug.Log("WaitForRequest_CheckLoginInfo...");
        yield return www;
        
        // check for errors
        if (www.error == null)
        {
            Debug.Log("www.error == null");
            if (string.IsNullOrEmpty(www.text))
            {
                Debug.LogError("UC_SDK returns nothing.");
                yield break;
            }
            
            IDictionary res = null;
            // Both a decode exception and a result that is not a JSON object end the coroutine
            // without logging in.
            try
            {
                res = MiniJSON.jsonDecode(www.text) as IDictionary;
                Debug.Log("www.text=" + www.text);
                Debug.Log("res=" + res);
            }
            catch (Exception e)
            {
                Debug.LogError("Return some terrible." + e.ToString());
                yield break;
            }
            if (res == null)
            {
                Debug.LogWarning("Json data returns null. Maybe format error.");
                yield break;
            }
            
            // The reply must carry code 1. Any other value stops here; for example, code 0 logs a
            // warning and sends nothing.
            int ret = int.Parse(res["code"].ToString());
            Debug.Log("ret=" + ret);
            if (ret != 1)
            {
                Debug.LogWarning("UC_SDK returns error: " + ret);
                yield break;
            }
            
            Debug.Log("success check sid..");
            string ucid = res["ucid"].ToString();
            // The nickname goes through Utility.GetStringFromUnicode. When that yields an empty
            // string, the ucid is used as the nickname.
            string nickName = Utility.GetStringFromUnicode(res["nickName"].ToString());
            Debug.Log("nickName=" + nickName);
            if (nickName == null)
            {
                Debug.Log("nickName = null");
            }
            if (nickName == String.Empty)
                nickName = ucid;
            Debug.Log("ucid:" + ucid);
            Debug.Log("nickName:" + nickName);

            StoredData.Instance().StoreKeyValue(Consts.Store_NickName, nickName);
            StoredData.Instance().StoreKeyValue(Consts.Store_UC_Uin, ucid);

            // Sends the ucid as Id with an empty Session, because the sid was already checked by
            // the HTTP request above.
            Hashtable data = new Hashtable();
            data["Platform"] = "" + (int)EN_PLATFORM.Platform_UC;
            data["Id"] = ucid;
            data["Session"] = String.Empty;
            data["ClientType"] = "" + (int)Consts.PLATFORM;
            
            StoredData.Instance().StoreKeyValue(Consts.Store_LoginType, "" + (int)EN_PLATFORM.Platform_UC);
            
            PacketBuilder opb = new PacketBuilder();
            LGNetManager.Instance().SendData(
                opb.CGNewLoginReq(3, MiniJSON.jsonEncode(data)), 
                opb.GetPacket());
        }
        else
        {
            // On a transport error only a warning with the URL is logged. No login is attempted
            // and the request is not repeated.
            if (www != null)
            {
                Debug.LogWarning("WWW url: " + www.url + ". error: " + www.error);
            }
        }
    }

    public void OnGFLoginSuccess(string message)
    {
        Debug.Log("[GFLogin ret] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        // Only uin and nickName are read. Null or empty messages and JSON that is not an object
        // are ignored.
        var Res = MiniJSON.jsonDecode(message) as IDictionary;
        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }
        //--- Extract data.
        string uin = Res["uin"].ToString();
        string nickName = Res["nickName"].ToString();
        
        StoredData.Instance().StoreKeyValue(Consts.Store_NickName, nickName);
        StoredData.Instance().StoreKeyValue(Consts.Store_GFan_Uid, uin);

        // Same payload shape as the other Id-based logins: Platform, Id, an empty Session and
        // ClientType.
        Hashtable hashData = new Hashtable();
        hashData["Platform"] = "" + (int)EN_PLATFORM.Platform_GFan;
        hashData["Id"] = uin;
        hashData["Session"] = String.Empty;
        hashData["ClientType"] = "" + (int)Consts.PLATFORM;
        
        StoredData.Instance().StoreKeyValue(Consts.Store_LoginType, "" + (int)EN_PLATFORM.Platform_GFan);
        PacketBuilder opb = new PacketBuilder();
        LGNetManager.Instance().SendData(opb.CGNewLoginReq(3, MiniJSON.jsonEncode(hashData)), opb.GetPacket());
    }

    public void OnDJLoginSuccess(string message)
    {
        // The user id is read from the mid key, not from uin.
        Debug.Log("[NdLogin ret] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        var Res = MiniJSON.jsonDecode(message) as IDictionary;
        Debug.Log("Here i have get res =" + Res);

        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }
        //--- Extract data.
        string uin = Res["mid"].ToString();
        Debug.Log("uin = " + uin);
        string nickName =string.Empty;
        // If reading nickName throws, the mid value is used as the nickname instead of aborting
        // the login.
        try
        {
            nickName=Res["nickName"].ToString();
        }catch(Exception)
        {
            nickName = uin;
        }
        
        Debug.Log("nickName = " + nickName);
        StoredData.Instance().StoreKeyValue(Consts.Store_NickName, nickName);
        StoredData.Instance().StoreKeyValue(Consts.Store_DJ_Uin, uin);
        Hashtable hashData = new Hashtable();
        // This callback records Platform_ND both as the packet platform and as the stored login
        // type.
        hashData["Platform"] = "" + (int)EN_PLATFORM.Platform_ND;
        hashData["Id"] = uin;
        hashData["ClientType"] = "" + (int)Consts.PLATFORM;
        hashData["Session"] = String.Empty;
        StoredData.Instance().StoreKeyValue(Consts.Store_LoginType, "" + (int)EN_PLATFORM.Platform_ND);
        Debug.Log("CGNewLoginReq....NdInterface.cd line:122");
        PacketBuilder opb = new PacketBuilder();
        LGNetManager.Instance().SendData(opb.CGNewLoginReq(3, MiniJSON.jsonEncode(hashData)), opb.GetPacket());
        
    }



    public void OnPPLoginSuccess(string message)
    {
        Debug.Log("[PPLogin ret] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        var Res = MiniJSON.jsonDecode(message) as IDictionary;
        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }

        // uid, nickname and msgGameServer must all be present. The first missing key logs a
        // warning and returns before anything is stored or sent.
        if (!Res.Contains("uid"))
        {
            Debug.LogWarning("uid not found!");
            return;
        }
        string uin = Res["uid"].ToString();

        if (!Res.Contains("nickname"))
        {
            Debug.LogWarning("nickname not found!");
            return;
        }
        string nickName = Res["nickname"].ToString();

        if (!Res.Contains("msgGameServer"))
        {
            Debug.LogWarning("msgGameServer not found!");
            return;
        }
        string msgGameServer = Res["msgGameServer"].ToString();

        Debug.Log("uid = " + uin + ", nickName = " + nickName + ", msgGameServer = " + msgGameServer);

        StoredData.Instance().StoreKeyValue(Consts.Store_NickName, nickName);
        StoredData.Instance().StoreKeyValue(Consts.Store_PP_Uid, uin);

        Hashtable hashData = new Hashtable();
        hashData["Platform"] = "" + (int)EN_PLATFORM.Platform_PP;
        hashData["Id"] = uin;
        // This is the only login payload here with an extra msgGameServer field, passed on
        // unchanged from the callback.
        hashData["msgGameServer"] = msgGameServer;
        hashData["ClientType"] = "" + (int)Consts.PLATFORM;
        hashData["Session"] = string.Empty;
        StoredData.Instance().StoreKeyValue(Consts.Store_LoginType, "" + (int)EN_PLATFORM.Platform_PP);
        PacketBuilder opb = new PacketBuilder();
        LGNetManager.Instance().SendData(opb.CGNewLoginReq(3, MiniJSON.jsonEncode(hashData)), opb.GetPacket());
    }

    /// <summary>
    /// PP登录退出回调
    /// </summary>
    /// <param name="message"></param>
    public void OnPPLoginOff(string message)
    {
        // Any logout message, whatever its content, exits the program through NativeInterface.
        NativeInterface.ExitProgram_Wrapper();
    }

    public void OnQQLoginSuccess(string message)
    {
        Debug.Log("[QQLogin ret] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        var Res = MiniJSON.jsonDecode(message) as IDictionary;
        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }
        //--- Extract data.
        string uin = Res["uid"].ToString();
        Debug.Log("uid = " + uin);
        string nickName = Res["nickname"].ToString();
        Debug.Log("nickName = " + nickName);

        StoredData.Instance().StoreKeyValue(Consts.Store_NickName, nickName);
        StoredData.Instance().StoreKeyValue(Consts.Store_QQ_OPEN_ID, uin);

        Hashtable hashData = new Hashtable();
        hashData["Platform"] = "" + (int)EN_PLATFORM.Platform_TenTV_QQ;
        hashData["Id"] = uin;
        hashData["Session"] = String.Empty;
        hashData["ClientType"] = "" + (int)Consts.PLATFORM;
        string jsonStr = MiniJSON.jsonEncode(hashData);
        Debug.Log("Json: " + jsonStr);
        
        StoredData.Instance().StoreKeyValue(Consts.Store_LoginType, "" + (int)EN_PLATFORM.Platform_TenTV_QQ);
        
        PacketBuilder opb = new PacketBuilder();
        LGNetManager.Instance().SendData(opb.CGNewLoginReq(3, MiniJSON.jsonEncode(hashData)), opb.GetPacket());
    }

    public void OnPPCoinChange(string message)
    {
        // The refresh runs only when a RechargePanel instance exists; otherwise the coin change is
        // ignored.
        if (RechargePanel.Instance())
        {
            RechargePanel.Instance().Refresh();
        }
    }

    public void OnNdPayResult(string message)
    {
        Debug.Log("[NdPay result] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        var Res = MiniJSON.jsonDecode(message) as IDictionary;
        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }

        // Every field is parsed before success is checked, so even a failed result must carry all
        // of these keys in a form bool.Parse and int.Parse accept.
        bool success = bool.Parse(Res["success"].ToString());
        int errorCode = int.Parse(Res["errorCode"].ToString());
        string errorStr = Res["errorStr"].ToString();
        // The order id is kept in nowOrderId even when the purchase failed.
        nowOrderId = Res["orderId"].ToString();
        string productId = Res["productId"].ToString();
        int productCount = int.Parse(Res["productCount"].ToString());
        if (!success)
        {
            Debug.Log("Buy item from 91 failed. errorCode: " + errorCode + ", errorStr: " + errorStr);
        }
        else
        {
            FxGame.SGemInfo gemTemplate = ConfigInstance.Instance().GetGemTemplate(UInt32.Parse(productId));
            
            // Clears any query string left from an earlier store payment. This path checks the
            // order through OrderManager.SendPPCheckReq, not through the HTTP pay order request.
            nowPaymentGetStr = string.Empty;
            if (Consts.PLATFORM == EN_PLATFORM.Platform_91)
            {
                OrderManager.Instance().SendPPCheckReq(nowOrderId);
            }
            else if (Consts.PLATFORM == EN_PLATFORM.Platform_91_Test)
            {
                OrderManager.Instance().SendPPCheckReq(nowOrderId);
            }
            else
            {
                OrderManager.Instance().SendPPCheckReq(nowOrderId);
            }
        }
    }

    public void OnGFPayResult(string message)
    {
        Debug.Log("[GFPay result] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        // Decoding is wrapped here, so a malformed message logs an error instead of throwing out
        // of the callback.
        IDictionary Res = null;
        try
        {
            Res = MiniJSON.jsonDecode(message) as IDictionary;
        }
        catch (Exception e)
        {
            Debug.LogError("Convert to json obj failed, exception: " + e.ToString());
            return;
        }

        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }

        bool success = bool.Parse(Res["success"].ToString());
        string errorStr = Res["errorStr"].ToString();
        nowOrderId = Res["orderId"].ToString();
        if (!success)
        {
            Debug.Log("Buy item from GFan failed. ErrorStr: " + errorStr);
        }
        else
        {
            // On success the order id goes to OrderManager.SendPPCheckReq, the same check
            // OnNdPayResult uses.
            OrderManager.Instance().SendPPCheckReq(nowOrderId);
        }
    }

    public void OnGetProductInfo(string message)
    {
        Debug.Log("[Get product info result] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        IDictionary Res = null;
        try
        {
            Res = MiniJSON.jsonDecode(message) as IDictionary;
        }
        catch (Exception e)
        {
            Debug.Log("Json decode exception: " + e.ToString());
            // Past the empty-message check, Store_GotProductInfo always receives a bool. It is
            // false on a decode exception or a result that is not an object, and otherwise the
            // parsed success flag. An empty message returns without writing the key.
            StoredData.Instance().StoreKeyObjValue(Consts.Store_GotProductInfo, false);
            return;
        }

        if (Res == null)
        {
            StoredData.Instance().StoreKeyObjValue(Consts.Store_GotProductInfo, false);
            return;
        }

        bool success = bool.Parse(Res["success"].ToString());

        StoredData.Instance().StoreKeyObjValue(Consts.Store_GotProductInfo, success);
    }

    public void OnApplePayResult(string message)
    {
        Debug.Log("[ApplePay result] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;

        IDictionary Res = MiniJSON.jsonDecode(message) as IDictionary;
        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }
        
        // Only a successful result reads iapId, receipt, pdealno and pid. A failure only logs.
        bool success = bool.Parse(Res["success"].ToString());
        if (!success)
        {
            Debug.Log("Buy item from appstore failed.");
        }
        else
        {
            string iapId = Res["iapId"].ToString();
            string receipt = Res["receipt"].ToString();
            string pdealno = Res["pdealno"].ToString();
            string pid = Res["pid"].ToString();
            // pid becomes the current order id. WaitForRequest later sends it either shortened or
            // unchanged, depending on the build.
            nowOrderId = pid;
            
            // Worked example for the Platform_AppStore_TW build: pid P1, pdealno D9 and time 1700
            // give pid=P1&pdealno=D9&time=1700&sign=<s>&receipt=<r>. The other three listed builds
            // write billno= in place of pid=. On any other platform the string starts directly
            // with &pdealno=.
            nowPaymentGetStr = string.Empty;
            
            // The timestamp from Utility.GetNowUTC appears both in the query and in the signed
            // data, so both must use this same string.
            long time = Utility.GetNowUTC();
            string timeStr = time.ToString();

            if (Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_TW)
            {
                nowPaymentGetStr += "pid=" + pid;
            }
            else if (Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_GJ)
            {
                nowPaymentGetStr += "billno=" + pid;
            }
            else if (Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_CH)
            {
                nowPaymentGetStr += "billno=" + pid;
            }
            else if (Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_EN)
            {
                nowPaymentGetStr += "billno=" + pid;
            }

            nowPaymentGetStr += "&pdealno=" + pdealno;
            nowPaymentGetStr += "&time=" + timeStr;

            // The sign is the lowercased Utility.MD5Encrypt result over pid, pdealno, time and
            // Consts.APPSTORE_PAY_KEY, joined in that order with no separators. Changing the order
            // changes the sign.
            string md5Data = pid + pdealno + timeStr + Consts.APPSTORE_PAY_KEY;
            string md5Ret = Utility.MD5Encrypt(md5Data);
            string sign = md5Ret.ToLower();
            nowPaymentGetStr += "&sign=" + sign;
            // The receipt is appended last, as received from the callback.
            nowPaymentGetStr += "&receipt=" + receipt;

            Utility.DebugStr("Send to pay_order, getStr: " + nowPaymentGetStr);
            
            // Sends the built query. nowOrderId and nowPaymentGetStr stay set until WaitForRequest
            // sees a success reply.
            SendPaymentCompleteToElvevex();
        }
    }

    // apple store payment complete
    void SendPaymentCompleteToElvevex()
    {
        // Nothing is sent while the query is empty. The stored pay order URL and the query are
        // joined with nothing between them.
        if (nowPaymentGetStr != null && nowPaymentGetStr != string.Empty)
        {
            string payOrderUrl = StoredData.Instance().GetValueByKey(Consts.Store_PayOrderUrl);

            WWW www = new WWW(payOrderUrl+nowPaymentGetStr);
            StartCoroutine(WaitForRequest(www));
        }
        else
        {
            Debug.LogError("nowPaymentForm is null.");
        }
    }
    
    IEnumerator WaitForRequest(WWW www)
    {
        // Waits for the pay order request. A transport error only logs a warning and leaves the
        // order state as it was.
        yield return www;
        
        // check for errors
        if (www.error == null) {
            Utility.DebugStr("[On SendElvevex return] Converting to json: " + www.text);
            if (string.IsNullOrEmpty(www.text))
                yield break;

            // Which reply keys are read depends on the build. Platform_AppStore_TW reads ErrorCode
            // or RET, and the CH, EN and GJ builds read ErrCode.
            IDictionary res = MiniJSON.jsonDecode(www.text) as IDictionary;
            if (Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_TW)
            {
                if (res["ErrorCode"] != null)
                {
                    int errorCode = int.Parse(res["ErrorCode"].ToString());
                    // Only ErrorCode 1 counts as success. Any other code logs a warning and leaves
                    // nowOrderId and nowPaymentGetStr unchanged.
                    if (errorCode == 1)
                    {
                        // Keeps the last ten characters of the order id and prefixes them with by.
                        // For example, ABCD1234567890 becomes by1234567890 before SendOrderReq.
                        int elvevexOrderLength = 10;
                        nowOrderId = "by" + nowOrderId.Substring(nowOrderId.Length - elvevexOrderLength, elvevexOrderLength);
                        OrderManager.Instance().SendOrderReq(nowOrderId);
                        // Both fields are cleared once the order request is sent, which ends this
                        // payment's shared state.
                        nowOrderId = string.Empty;
                        nowPaymentGetStr = string.Empty;
                    }
                    else
                    {
                        Debug.LogWarning("[KOM Warn] notify to server error.");
                    }
                }
                else if (res["RET"] != null)
                {
                    // A RET key without ErrorCode marks a failed verification. Its value is only
                    // logged.
                    int ret = int.Parse(res["RET"].ToString());
                    Debug.LogWarning("[KOM Warn] elvevex verify failed, ret: " + ret);
                }
            }
            else if (Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_CH
                    || Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_EN
                    || Consts.PLATFORM == EN_PLATFORM.Platform_AppStore_GJ
                )
            {
                if (res["ErrCode"] != null)
                {
                    // ErrCode 1 sends the full order id unchanged, with no shortening or prefix,
                    // then clears the shared state.
                    int errorCode= int.Parse(res["ErrCode"].ToString());
                    if (errorCode == 1)
                    {
                        OrderManager.Instance().SendOrderReq(nowOrderId);
                        nowOrderId = string.Empty;
                        nowPaymentGetStr = string.Empty;
                    }
                    else
                    {
                        Debug.LogWarning("[KOM Warn] notify to server error.");
                    }
                }
            }
        } else {
            Debug.LogWarning("WWW Error: " + www.error);
        }
    }

    public void OnDidBecomeActive(string message)
    {
        // Closes the socket each time this callback arrives; the message content is ignored.
        CSocket.Instance().Close();
    }

    public void OnNdLeavePlatform(string message)
    {
        // The stored checksum is logged before any comparison is made.
        Debug.Log("[NdLeave platform ret] Converting to json: " + message + ". Stored check sum: " +
                  StoredData.Instance().GetValueByKey(Consts.Store_91_CheckSum));

        if (string.IsNullOrEmpty(message))
            return;

        var ndRes = MiniJSON.jsonDecode(message) as IDictionary;
        if (ndRes == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }

        // Only nickName and checkSum are read from the message. The uin comes from what
        // OnNdLoginSuccess stored.
        string nickName = ndRes["nickName"].ToString();
        string checkSum = ndRes["checkSum"].ToString();

        string storeNickName = StoredData.Instance().GetValueByKey(Consts.Store_NickName);
        string storeCheckSum = StoredData.Instance().GetValueByKey(Consts.Store_91_CheckSum);
        string storeUin = StoredData.Instance().GetValueByKey(Consts.Store_91_Uin);
        //Notify modify nickName
        PacketBuilder opb = new PacketBuilder();
        // Nothing happens when both the nickname and the checksum equal the stored values
        // (string.Compare returns 0 for equal strings). If either differs, both are stored and a
        // change may be sent.
        if (string.Compare(nickName, storeNickName) != 0
            || string.Compare(checkSum, storeCheckSum) != 0)
        {
            StoredData.Instance().StoreKeyValue(Consts.Store_NickName, nickName);
            StoredData.Instance().StoreKeyValue(Consts.Store_91_CheckSum, checkSum);
            
            // The change request is sent only when Consts.OPEN_91 is set, the app is not running
            // in the macOS or Windows editor, and a GMNetManager instance exists.
            if (Consts.OPEN_91 && Application.platform != RuntimePlatform.OSXEditor
                    && Application.platform != RuntimePlatform.WindowsEditor)
            {
                Hashtable hashData = new Hashtable();
                // The payload carries type 1, the stored uin and the new checksum. It is sent
                // together with the new nickname through CGChangeNameImageReq.
                hashData["type"] = "" + 1;
                hashData["uin"] = storeUin;
                hashData["checkSum"] = checkSum;
                string content = MiniJSON.jsonEncode(hashData);
                if (GMNetManager.Instance() != null)
                {
                    GMNetManager.Instance().SendData(opb.CGChangeNameImageReq(nickName, content), 
                        opb.GetPacket());
                }
            }
        }
    }

    /// <summary>
    /// Notify device token back, get token and store it.
    /// </summary>
    /// <param name="message"></param>
    public void OnGotDeviceToken(string message)
    {
        if (string.IsNullOrEmpty(message))
            return;

        var Res = MiniJSON.jsonDecode(message) as IDictionary;
        if (Res == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }

        // canPush is stored as received, as a string. A value that parses to zero skips the token,
        // and a non-numeric value makes int.Parse throw a FormatException.
        string canPush = Res["canPush"].ToString();
        StoredData.Instance().StoreKeyValue(Consts.Store_CanPush, canPush);

        string token = string.Empty;
        if (int.Parse(canPush) != 0)
        {
            // The token is read and stored only when push is allowed. When canPush is 0, this
            // method leaves Store_DeviceToken untouched.
            token = Res["deviceToken"].ToString();
            StoredData.Instance().StoreKeyValue(Consts.Store_DeviceToken, token);
        }
    }
    
    /// <summary>
    /// Notify memory warning back.
    /// </summary>
    /// <param name="message"></param>
    public void OnMemoryWarning(string message)
    {
        // Every memory warning runs Utility.UnloadAndGC, whatever the message holds.
        Utility.UnloadAndGC();
    }

    public void Update()
    {
        // Only Android builds react. Each frame checks whether Escape or Home went down in that
        // frame.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
            {
                // While a dialog exists the key press is ignored, so repeated presses never stack
                // dialogs.
                if (showDialogObj)
                    return;

                // The dialog prefab is loaded from Consts.UIPrefabPath plus
                // Consts.UI_00ModuleDialog and placed at the fixed local position below.
                showDialogObj = Instantiate(Resources.Load(Consts.UIPrefabPath + Consts.UI_00ModuleDialog)) as GameObject;
                showDialogObj.gameObject.transform.localPosition = new Vector3(0, 0, -1550);
                
                SpriteLink spL = showDialogObj.GetComponent<SpriteLink>();
                SpriteText tmp = spL.GetSpriteText("title");
                // The title and body text come from LanguageManager string ids, not from literal
                // text.
                LanguageManager.Instance().SetSpriteTextWithStringId(tmp, "static.android.backTip", null);
                tmp = spL.GetSpriteText("info");
                LanguageManager.Instance().SetSpriteTextWithStringId(tmp, "static.android.backInfo", null);
                UIButton okBtn = spL.GetButton("okBtn");
                UIButton cancelBtn = spL.GetButton("cancelBtn");
                
                // The buttons call back into this component by method name, so renaming OnClickOK
                // or OnClickCancel breaks the dialog.
                okBtn.scriptWithMethodToInvoke = this;
                okBtn.methodToInvoke = "OnClickOK";
                cancelBtn.scriptWithMethodToInvoke = this;
                cancelBtn.methodToInvoke = "OnClickCancel";
            }
        }
    }
    public void OnClickOK()
    {
        // Application.Quit does nothing in the editor, so clearing the field there lets a later
        // key press open a dialog again.
        Application.Quit();
        showDialogObj = null;
    }
    public void OnClickCancel()
    {
        // Destroys the dialog and clears the field so that the next key press can open it again.
        if (showDialogObj)
        {
            Destroy(showDialogObj);
            showDialogObj = null;
        }
    }

    /// <summary>
    ///  Android wav 文件转换为amr格式文件
    /// </summary>
    /// <param name="message"></param>
    public void WavToAmrIsOver(string message)
    {
        Debug.Log("[Wav to amr over] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;
        
        Debug.Log("there will get json data....");
        // Expects the keys wavFile, amrFile, time and roleID (capital ID, unlike roleId in
        // AndroidStopRecorder).
        var jsonData = MiniJSON.jsonDecode(message) as IDictionary;

        string waveFile = jsonData["wavFile"].ToString();
        Debug.Log("the waveFile is " + waveFile);
        string amrFile = jsonData["amrFile"].ToString();
        Debug.Log("the amrFile is :" + amrFile);
        // time may carry a fraction, which is truncated toward zero; for example, 3.7 becomes 3.
        int time = (int)(float.Parse(jsonData["time"].ToString()));
        Debug.Log("the time is :" + time);
        int roleId = int.Parse(jsonData["roleID"].ToString());
        // The wav source is deleted before the upload starts, so only the converted file is sent.
        File.Delete(waveFile);//删除wav原文件

        Debug.Log("Begin upload....:" + amrFile + time);
        UploadAmrFileToWeb(amrFile, time, roleId);
    }

	/// <summary>
    /// Android 端停止录音回调
    /// </summary>
    /// <param name="message"></param>
    public void AndroidStopRecorder(string message)
    {
        Debug.Log("[Android stop recorder] Converting to json: " + message);

        if (string.IsNullOrEmpty(message))
            return;
        
        var jsonData = MiniJSON.jsonDecode(message) as IDictionary;
        if (jsonData == null)
        {
            Debug.LogWarning("Json data returns null. Maybe format error.");
            return;
        }

        string amrFile = jsonData["file"].ToString();
        int roleId = int.Parse(jsonData["roleId"].ToString());
        int time = int.Parse(jsonData["time"].ToString());
        // time is divided by 1000 with integer division; for example, 4500 becomes 4 and 999
        // becomes 0.
        UploadAmrFileToWeb(amrFile, time / 1000, roleId);
    }
    
    private int  GetAMRFileDuration(string fileName)
    {
        long duration = 0;
        FileStream fs1= new FileStream(fileName, FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
        byte[] amr_sizes = { 12, 13, 15, 17, 19, 20, 26, 31, 5, 0, 0, 0, 0, 0, 0, 0 };
        int pos = 0;
        pos += 6;
         //amrnb
        long fileTolength = fs1.Length;
        byte[] tmp = new byte[1];
        int count = 0;
        while (pos < fileTolength)
        {

            fs1.Seek(pos, SeekOrigin.Begin);

            if (fs1.Read(tmp, 0, 1) != 1)
            {
                duration = fileTolength > 0 ? ((fileTolength - 6) / 650) : 0;
  
                fs1.Close();
                break;
            }

            byte first = (byte)(tmp[0] / 8 & 0x000f);
            pos += amr_sizes[first] + 1;

            count++;
        }
        duration = count * 20 / 1000;
        fs1.Close();
        return (int)duration;
    }

    public void UploadAmrFileToWeb(string amrFileName, int time, int roleId)
    {
        Debug.Log("upload ........");
        // The upload URL is the stored voice URL plus voiceupload/upload.php?id= and the hero's
        // own role id, so a stored <base>/ and role 42 give <base>/voiceupload/upload.php?id=42.
        // The roleId argument is only passed on to SendVoiceToServer to choose the chat target.
        string url = StoredData.Instance().GetValueByKey(Consts.Store_UploadVoiceUrl);
        url += "voiceupload/";
        string uploadURL = url + string.Format("upload.php?id={0}", Hero.Instance().RoleId);

        StartCoroutine(UploadFileCo(amrFileName, uploadURL, time, roleId));
    }

    /// <summary>
    /// 上传语音文件
    /// </summary>
    /// <param name="localFileName"></param>
    /// <param name="uploadURL"></param>
    /// <param name="time"></param>
    /// <param name="roleId"></param>
    /// <returns></returns>
    IEnumerator UploadFileCo(string localFileName, string uploadURL, int time, int roleId)
    {
        Debug.Log("uploadFileCo,"+localFileName+uploadURL+time);
        // Only the file name, without its directory, is used as the form file name and in the
        // voice message.
        string amrFileName = Path.GetFileName(localFileName);

        //local name
        Utility.DebugStr("Upload file: "+localFileName+", to: "+uploadURL);
        FileInfo theSourceFile = new FileInfo(localFileName);
        FileStream reader = null;

        // A missing file logs a warning and ends the coroutine, and nothing is sent to chat.
        if (theSourceFile != null && theSourceFile.Exists)
        {
            reader = theSourceFile.OpenRead();
        }
        else
        {
            Debug.LogWarning("File not got: " + localFileName);
            yield break;
        }
        
        // The whole file is read into one array in memory. The cast to int limits the length to
        // int.MaxValue bytes.
        int nBytes = (int)theSourceFile.Length;

        byte[] ByteArray = new byte[nBytes];

        int nBytesRead = reader.Read(ByteArray, 0, nBytes);
        reader.Close();
        WWWForm postForm = new WWWForm();
        // The bytes are posted as a multipart form field named file.
        postForm.AddBinaryData("file", ByteArray, amrFileName);
        WWW upload = new WWW(uploadURL, postForm);
        yield return upload;

        // Only a request without error leads to the chat message. The response text is only
        // logged.
        if (upload.error == null)
        {
            Utility.DebugStr("upload success: " + upload.text);
            string voiceInfo = "voice#"+amrFileName+"#"+time.ToString()+"#"+"0";
            Debug.Log("Send voice to server :" + voiceInfo);
            SendVoiceToServer(voiceInfo, roleId);
        }
        else
        {
            Debug.Log("Error during upload: " + upload.error);
        }
    }

    /// <summary>
    /// 发送声音信息到服务器
    /// </summary>
    /// <param name="voiceInfo"></param>
    /// <param name="roleId"></param>
    public void SendVoiceToServer(string voiceInfo, int roleId)
    {
        //实现语音发送
        //公会语音聊天
        if (roleId == Hero.Instance().RoleId)
        {
            // A roleId equal to the hero's own id sends to guild chat, and any other id is treated
            // as a private chat target. A hero without a guild (guild id 0 or
            // Consts.INVALID_GUILDID) gets a dialog, and nothing is sent.
            if (Hero.Instance().GuildId == 0 || Hero.Instance().GuildId == Consts.INVALID_GUILDID)
            {
                ModuleDialogManager.Instance().ShowModuleDialog(
                    "static.noGuild", "static.noGuildInfo", ENModuleDialogType.ModuleDlg_OK, null, null, null);
                return;
            }

            // The message is built from the hero's id, name and current UTC time, added to the
            // local guild chat through NtfManager, and also sent to the server.
            ChatMsg ms = new ChatMsg();
            ms.stBaseInfo = new PlayerDisBaseInfo();
            ms.stBaseInfo.dwRoleId = Hero.Instance().m_Info.dwRoleId;
            ms.dwSendTime = (uint)Utility.GetNowUTC();
            ms.stBaseInfo.szName = Hero.Instance().m_Info.szName;
            ms.szMsg = Utility.StringToBytes(voiceInfo);
            NtfManager.Instance().AddGuildChat(ms,true);
            PacketBuilder opb = new PacketBuilder();
            // Sent on the ENChatType.CHATTYPE_GUILD channel, addressed by the hero's guild id.
            GMNetManager.Instance().SendData(opb.CGChatSend(
                (byte)ENChatType.CHATTYPE_GUILD, Hero.Instance().GuildId, voiceInfo), opb.GetPacket());
        }
        else
        {
            //私聊声音发送
            PrivateChatPanel panel = new PrivateChatPanel();
            PacketBuilder opb = new PacketBuilder();
            // The private send is addressed by the target role id and carries the same voice
            // string.
            GMNetManager.Instance().SendData(opb.CGChatSend(
                (byte)1, (uint)roleId, voiceInfo), opb.GetPacket());

            // A local NTF_Chat copy is filled with the hero's gender, level, id and name for the
            // private chat list.
            NTF_Chat ntfChatInfo = new NTF_Chat();
            ntfChatInfo.stMSg = new ChatMsg();
            ntfChatInfo.stMSg.dwSendTime = (uint)Utility.GetNowUTC();
            ntfChatInfo.stMSg.szMsg = Utility.StringToBytes(voiceInfo);
            ntfChatInfo.stMSg.stBaseInfo = new PlayerDisBaseInfo();
            ntfChatInfo.stMSg.stBaseInfo.byGender = Hero.Instance().m_Info.byGender;
            ntfChatInfo.stMSg.stBaseInfo.wLevel = Hero.Instance().m_Info.wLevel;
            ntfChatInfo.stMSg.stBaseInfo.dwRoleId = Hero.Instance().m_Info.dwRoleId;
            ntfChatInfo.stMSg.stBaseInfo.szName = Hero.Instance().m_Info.szName;
            // The message is saved through ChatSaveFile with the same send time as the local copy,
            // then added to the private chat under the target role id.
            ChatSaveFile.Instance().CreateDirectMessageXml((uint)roleId,
                          voiceInfo,ntfChatInfo.stMSg.dwSendTime, 0x00000001);

            NtfManager.Instance().AddPrivateChat((uint)roleId, ntfChatInfo,true);
        }
    }

}
