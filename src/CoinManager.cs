/*
 * Keeps a coin label in step with the user data manager. Start registers this object as a receiver
 * and shows the current coin count, and coinChanged rewrites the label on each change. Gem, heart
 * and token changes are ignored. Clicking sends an out-of-coin notification.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour, IUserDataManager {
	
	public UILabel labelCoin;
	
	private UserDataManager manager;
	
	private CoinBuyPopup buyPopup;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () {
		manager = UserDataManager.Instance;
        
        manager.addMessageReceiver(this);
		
		labelCoin.text = manager.Coin.ToString();
	}
	
	void OnDestroy()
	{
        if (this != null && gameObject != null && manager != null)
        {
            manager.removeMessageReceiver(this);
        }
	}
	
    public void coinChanged(int _money)
    {
		labelCoin.text = _money.ToString();
    }

    public void gemChanged(int _money) { }

    public void heartChanged(int _heart) { }
	
    public void tokenChanged(int _money) { }

    void OnClick()
    {
        SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Out_Of_Coin);
    }
	
	private void gemPopupClosed()
	{
	}
}
