using System.Collections;

/// <summary>
/// A message and its data. userInfo starts as an empty dictionary, so senders Add to it at once.
/// </summary>
public class Notification
{
    public Message message;
    public IDictionary userInfo;

    public Notification()
    {
        userInfo = new Hashtable();
    }
}
