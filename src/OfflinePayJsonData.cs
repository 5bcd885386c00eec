/*
 * Two JsonFx data classes turn JSON objects into string properties: one holds a return code,
 * message, auth code and trade sequence, the other holds a purchase call's result fields.
 */
using JsonFx.Json;

/// <summary>
/// With JsonOptIn, JsonFx maps only members that carry JsonName, so a property added without that
/// attribute is skipped.
/// </summary>
[JsonOptIn]
public class GetAuthCodeResult
{
    /// <summary>
    /// The JsonName key has to match the JSON key exactly, including letter case.
    /// </summary>
    [JsonName("returnCode")]
    public string returnCode
    {
        get;
        set;
    }

    [JsonName("returnMsg")]
    public string returnMsg
    {
        get;
        set;
    }

    [JsonName("authCode")]
    public string authCode
    {
        get;
        set;
    }

    [JsonName("tradeSeq")]
    public string tradeSeq
    {
        get;
        set;
    }
}

[JsonOptIn]
public class SDKResult
{
    /// <summary>
    /// 購入API呼び出しの結果
    /// </summary>
    [JsonName("returnCode")]
    public string returnCode
    {
        get;
        set;
    }

    [JsonName("returnMsg")]
    public string returnMsg
    {
        get;
        set;
    }

    [JsonName("payResult")]
    public string payResult
    {
        get;
        set;
    }

    [JsonName("facTradeSeq")]
    public string facTradeSeq
    {
        get;
        set;
    }    

    [JsonName("paymentType")]
    public string paymentType
    {
        get;
        set;
    }

    /// <summary>
    /// amount is typed as string, so a value such as "100" is kept as text.
    /// </summary>
    [JsonName("amount")]
    public string amount
    {
        get;
        set;
    }
    
    [JsonName("currency")]
    public string currency
    {
        get;
        set;
    }

    [JsonName("myCardTradeNO")]
    public string myCardTradeNO
    {
        get;
        set;
    }

    [JsonName("myCardType")]
    public string myCardType
    {
        get;
        set;
    }

    [JsonName("promoCode")]
    public string promoCode
    {
        get;
        set;
    }

    [JsonName("serialId")]
    public string serialId
    {
        get;
        set;
    }

}
