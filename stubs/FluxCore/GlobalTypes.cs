// Stand-in for the maker's global framework types (subscriber contract and social vendor ids).

/// <summary>Something that hooks itself onto a manager and can unhook again.</summary>
public interface ISubscriber
{
    void Subscribe();
    void CancelSubscription();
}

public enum VendorType { facebook, FACEBOOK_LOGIN_TYPE }
