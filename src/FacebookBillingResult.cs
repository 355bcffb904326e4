/// <summary>
/// Holds a billing result's sku, payment id and error text, set once through the constructor.
/// </summary>
public class FacebookBillingResult
{
    public string sku;
    public string payment_id;
    public string error;

    public FacebookBillingResult(string _sku, string _payment_id, string _error)
    {
        sku = _sku;
        payment_id = _payment_id;
        error = _error;
    }
}
