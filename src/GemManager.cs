/*
 * Keeps a gem label in step with UserDataManager. Start registers as a message receiver and shows
 * the current count, gemChanged rewrites the text, and OnDestroy unregisters; clicking posts an
 * Out_Of_Gem notification.
 */
using UnityEngine;

public class GemManager : MonoBehaviour, IUserDataManager {
	
	public UILabel labelGem ;
	
	private UserDataManager manager;
	
	private void Awake() {
	}
	
	private void Start() {
		manager = UserDataManager.Instance;
		manager.addMessageReceiver(this);
		labelGem.text = manager.Gem.ToString();
	}
	
	private void OnDestroy() {
		// manager is set only in Start, so this covers objects destroyed before Start ran.
		if(manager != null) manager.removeMessageReceiver(this);
	}
	
	public void gemChanged(int _money){
		labelGem.text = _money.ToString();
	}
	
	public void coinChanged(int _money){
		
	}

	public void heartChanged(int _heart){
		
	}

	public void tokenChanged(int _money) {
		
	}

	private void OnClick() {
		SceneSingleton<NotificationCenter>.Instance.PostNotification(Message.Out_Of_Gem);
	}

	private void gemPopupClosed() {
	}
}
