// Stand-in for the AppsFlyer Unity SDK: keeps the customer user id it is given; nothing is sent anywhere.

public static class AppsFlyer
{
    private static string _customerUserId;

    public static void setCustomerUserID(string id)
    {
        _customerUserId = id;
    }
}
