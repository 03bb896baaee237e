// Stand-in for the Google Analytics v4 plugin (GoogleAnalyticsV4 and its hit builders): prints each hit, sends nothing.
using UnityEngine;

/// <summary>
/// Unlike the plugin's component, this one has no tracking-code fields, so it logs every hit
/// whatever its setup in the scene.
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogSocial(SocialHitBuilder builder)
    {
        Debug.Log("[GoogleAnalytics] social " + builder);
    }

    public void LogTransaction(TransactionHitBuilder builder)
    {
        Debug.Log("[GoogleAnalytics] transaction " + builder);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("[GoogleAnalytics] event " + builder);
    }
}

public class SocialHitBuilder
{
    string network = "", action = "";

    public SocialHitBuilder SetSocialNetwork(string value) { network = value; return this; }
    public SocialHitBuilder SetSocialAction(string value) { action = value; return this; }

    public override string ToString() => "network=" + network + " action=" + action;
}

public class TransactionHitBuilder
{
    string transactionId = "", affiliation = "", currencyCode = "";
    double revenue, tax, shipping;

    public TransactionHitBuilder SetTransactionID(string value) { transactionId = value; return this; }
    public TransactionHitBuilder SetAffiliation(string value) { affiliation = value; return this; }
    public TransactionHitBuilder SetRevenue(double value) { revenue = value; return this; }
    public TransactionHitBuilder SetTax(double value) { tax = value; return this; }
    public TransactionHitBuilder SetShipping(double value) { shipping = value; return this; }
    public TransactionHitBuilder SetCurrencyCode(string value) { currencyCode = value; return this; }

    public override string ToString() => "id=" + transactionId + " affiliation=" + affiliation + " revenue=" + revenue
        + " tax=" + tax + " shipping=" + shipping + " currency=" + currencyCode;
}

public class EventHitBuilder
{
    string category = "", action = "", label = "";
    long value;

    public EventHitBuilder SetEventCategory(string text) { category = text; return this; }
    public EventHitBuilder SetEventAction(string text) { action = text; return this; }
    public EventHitBuilder SetEventLabel(string text) { label = text; return this; }
    public EventHitBuilder SetEventValue(long number) { value = number; return this; }

    public override string ToString() => "category=" + category + " action=" + action + " label=" + label + " value=" + value;
}
