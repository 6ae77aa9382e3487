/*
 * Drives an in-app purchase popup: it slides in from above, scales in its purchase buttons, then
 * sends each button click either to a direct unlock (in the editor) or to a store purchase through
 * PluginManager, after checking existing unlocks and the network. Purchase and restore results
 * come back through PluginManager events, subscribed in Start and removed in OnDestroy. Each
 * result maps a product id to an Unlock method that saves the unlock through UnlockManager and
 * broadcasts Messenger events. The component's own enabled flag acts as an input lock: clicks do
 * nothing while it is false, which covers the intro and every closing animation. A rewarded-video
 * path, set up by SetVideoUnlockCallback, runs a caller's callback once the popup closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class IapPopUp : MonoBehaviour
{
    /// <summary>
    /// Chooses which category buttons InitBtns shows and whether a successful unlock closes the
    /// popup; only All keeps the popup open after a purchase and uses the staged button close
    /// animation.
    /// </summary>
    public enum IapShopType {
        All,
        Full_MakeUp,
        Full_DressUp,
        Full_Caracters,
    }
    
    public IapShopType shopType = IapShopType.All;

    public Button btnClose;
    public Image mask;
    public RectTransform container;
    /// <summary>
    /// Any of these may be left unassigned where the code null-checks them, but Start uses
    /// btnFullVersion unchecked, and InitBtns needs btnAllContent and btnAllLevel for every type
    /// except All.
    /// </summary>
    public Button btnFullVersion,btnAllLevel,btnAllContent,btnNoAds,btnRestore,btnCaracter;
    /// <summary>
    /// Stays empty until SetVideoUnlockCallback supplies an id; OnClickVideo ignores clicks while
    /// it is null or empty.
    /// </summary>
    string m_videoId = string.Empty;
    /// <summary>
    /// Run once after the video-unlock close finishes, then cleared.
    /// </summary>
    System.Action callBack = null;
    string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";
    /// <summary>
    /// Captured in Start and written back to AudioManager when the video unlock closes the popup.
    /// </summary>
    float m_Vol = 1.0f;
    /// <summary>
    /// Puts everything in its pre-intro state for Start to animate from: buttons at zero scale, the
    /// container 950 units above its resting position, and the mask fully transparent.
    /// </summary>
    void Awake(){
        if (btnCaracter) btnCaracter.transform.localScale = Vector3.zero;
        if (btnFullVersion) btnFullVersion.transform.localScale = Vector3.zero;
        if (btnAllLevel) btnAllLevel.transform.localScale = Vector3.zero;
        if (btnAllContent) btnAllContent.transform.localScale = Vector3.zero;
        if (btnNoAds) btnNoAds.transform.localScale = Vector3.zero;
        if (btnRestore) btnRestore.transform.localScale = Vector3.zero;
        container.anchoredPosition =  new Vector2(0f, 950f);
        mask.color = new Color(0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// Runs as a coroutine so the button pop-ins wait until the container slide has finished.
    /// </summary>
    IEnumerator Start () {
        m_Vol = AudioManager.Instance.volume;

        Messenger.DispatchEvent("EVENT_POPUP");
        AddIapListener();

        InitBtns();
        // Read once here, so the pulse decision below uses this value even if ownership changes
        // during the intro.
        bool isFullVersion = UnlockManager.instance.GetUnlockFullVersion();
        // Disabling the component does not stop this coroutine; it only makes every click handler
        // ignore input until Start re-enables it at the end.
        enabled = false;//Disable button actions first.
        
        //Show in.
        mask.DOFade( 0.5f, 0.2f);
        AudioManager.Instance.PlaySoundEffect ("UI/pop up open", 1f, 0.25f, true );
        // The container waits 0.2 s, then eases from y=950 to 0 over 0.75 s with an overshoot; the
        // yield holds here, so the buttons start scaling at about 0.95 s.
        yield return container.DOAnchorPosY(0f, .75f).SetDelay(.2f).SetEase(Ease.OutBack).WaitForCompletion();



        // After scaling in, the full version button pulses between scale 1 and 0.95 forever unless
        // the full version is already owned; Close kills this loop before shrinking the button.
        btnFullVersion.transform.DOScale(1f, 0.7f).SetEase(Ease.OutBack).OnComplete(()=>{
            if (!isFullVersion){
                btnFullVersion.transform.DOScale(.95f, 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
        });
        // The delays stagger the pop-ins: full version at once, the two category buttons 0.1 s
        // later, the rest 0.2 s later.
        if(btnAllContent)
        btnAllContent.transform.DOScale(1f, 0.7f).SetDelay(0.1f).SetEase(Ease.OutBack);
        if(btnAllLevel)
        btnAllLevel.transform.DOScale(1f, 0.7f).SetDelay(0.1f).SetEase(Ease.OutBack);

        if(btnRestore)
        btnRestore.transform.DOScale(1f, 0.7f).SetDelay(0.2f).SetEase(Ease.OutBack);

        if(btnNoAds)
        btnNoAds.transform.DOScale(1f, 0.7f).SetDelay(0.2f).SetEase(Ease.OutBack);

        if(btnCaracter)
        btnCaracter.transform.DOScale(1f, 0.7f).SetDelay(0.2f).SetEase(Ease.OutBack);

        // Re-enabled as soon as the button tweens are queued, so clicks are accepted while the
        // buttons are still growing.
        enabled = true;//enable buttons.
    }

    /// <summary>
    /// Toggles the category buttons for the shop type. All changes nothing and leaves whatever
    /// active state the buttons already have. The unlock methods call it again after each unlock.
    /// </summary>
    void InitBtns(){
        if (shopType == IapShopType.All){
            
        }else if (shopType == IapShopType.Full_DressUp){
            btnAllContent.gameObject.SetActive(true);
            btnAllLevel.gameObject.SetActive(false);
        }else if (shopType == IapShopType.Full_MakeUp){
            btnAllContent.gameObject.SetActive(false);
            btnAllLevel.gameObject.SetActive(true);
        }else if (shopType == IapShopType.Full_Caracters){
            btnAllContent.gameObject.SetActive(false);
            btnAllLevel.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// In the editor the unlock is granted at once with no store call. On a device it alerts if the
    /// item is already owned or the network is down; otherwise it starts a managed-product purchase
    /// whose result arrives later through OnPurchaseSuccess.
    /// </summary>
    public void OnClickGetFullVersion(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
            if (Application.isEditor){
                UnlockedFullVersion();
            }else{
                if (UnlockManager.instance.GetUnlockFullVersion()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                }else{
                    if (PluginManager.netAvailable){
                        PluginManager.Instance.PurchaseById(UnlockManager.full_version,SkuType.Managed);
                    }else{
                        PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same flow as the full version, but also refused when the full version is owned, because
    /// owning the full version fires the dress-up unlock event too.
    /// </summary>
    public void OnClickGetAllDressUp(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
            if (Application.isEditor){
                UnlockAllDressUp();
            }else{
                if (UnlockManager.instance.GetUnlockFullVersion()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                }else if (UnlockManager.instance.GetUnlockAllDressUp()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
                }else{
                    if (PluginManager.netAvailable){
                        PluginManager.Instance.PurchaseById(UnlockManager.all_dressup,SkuType.Managed);
                    }else{
                        PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Refused when either the full version or the character pack is already owned.
    /// </summary>
    public void OnClickGetAllCaracter(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
            if (Application.isEditor){
                UnlockAllCaracters();
            }else{
                if (UnlockManager.instance.GetUnlockFullVersion()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                }else if (UnlockManager.instance.GetUnlockAllCaracter()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
                }else{
                    if (PluginManager.netAvailable){
                        PluginManager.Instance.PurchaseById(UnlockManager.all_caracter,SkuType.Managed);
                    }else{
                        PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Refused when either the full version or the make-up pack is already owned.
    /// </summary>
    public void OnClickGetAllMakeUp(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
            if (Application.isEditor){
                UnlockAllMakeUp();
            }else{
                if (UnlockManager.instance.GetUnlockFullVersion()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                }else if (UnlockManager.instance.GetUnlockAllMakeUp()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
                }else{
                    if (PluginManager.netAvailable){
                        PluginManager.Instance.PurchaseById(UnlockManager.all_makeup,SkuType.Managed);
                    }else{
                        PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Ownership here comes from PluginManager.IsAdRemovedByIAP, the flag UnlockNoAds and
    /// UnlockedFullVersion set, not from UnlockManager.
    /// </summary>
    public void OnClickGetNoAds(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
            if (Application.isEditor){
                UnlockNoAds();
            }else{
                if (UnlockManager.instance.GetUnlockFullVersion()){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
                }else if (PluginManager.Instance.IsAdRemovedByIAP){
                    PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
                }else{
                    if (PluginManager.netAvailable){
                        PluginManager.Instance.PurchaseById(UnlockManager.no_ads,SkuType.Managed);
                    }else{
                        PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Has no editor shortcut: a restore always goes through PluginManager, and the restored ids
    /// come back through OnRestoreQuerySuccess.
    /// </summary>
    public void OnClickRestore(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
            if (UnlockManager.instance.GetUnlockFullVersion()){
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }else{
                if (PluginManager.netAvailable){
                    PluginManager.Instance.RestoreAllPurchases();
                }else{
                    PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");

                }
            }
        }
    }
    
    ///reward with video 
    public void SetVideoUnlockCallback(string id,System.Action callBack){
        // Must be called before the video button is pressed; the callback runs only through
        // OnUnlocked, after the close animation.
        this.callBack = callBack;
        m_videoId = id;
    }
    
    public void OnClickVideo(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect("UI/button_common" , 1f, 0f, true);
            if (!string.IsNullOrEmpty(m_videoId)){
                if (Application.isEditor){
                    OnUnlocked();   
                }else{
                    if ( PluginManager.netAvailable){
                        // The reward handler is attached only when the ad call returns true;
                        // removing it first keeps one subscription if the button is pressed again.
                        if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null)){
                            RemoveAllVideoListeners();
                            PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
                        }
                    }else{
                        PluginManager.Instance.internalSDk.popAlertDialog(m_Alert);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Unlocks whatever the value of isSkipped; unsubscribing first means one ad grants one unlock.
    /// </summary>
    void OnAdsRewardHandler(string itemName,int amount,bool isSkipped) {
        RemoveAllVideoListeners();
        OnUnlocked();
    }



    void RemoveAllVideoListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
    }

    /// <summary>
    /// Locks input, shrinks the container over 0.5 s and fades the mask between 0.3 s and 0.6 s. It
    /// then restores the saved volume, destroys the popup and runs the callback. Destroy takes
    /// effect at the end of the frame, so the callback still runs.
    /// </summary>
    void OnUnlocked(){
        enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/pop up close", 1f, 0f, true);
        container.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        mask.DOFade(0f, 0.3f).SetDelay(0.3f).OnComplete(()=>{
            AudioManager.Instance.volume = m_Vol;
            Destroy(gameObject);
            if (callBack != null)
                callBack();
            callBack = null;
        });
    }





    /// <summary>
    /// Closes this popup and, once the fade ends at about 0.7 s, spawns the IapPopUp prefab from
    /// Resources under the object tagged Canvas, at unit scale and centred, then destroys itself.
    /// </summary>
    public void OnClickStore(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect("UI/button_common" , 1f, 0f, true);
            enabled = false;
            container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0f, 0.3f).SetDelay(0.4f)
                .OnComplete(()=>{
                    Transform obj = Instantiate( Resources.Load<Transform>("IapPopUp") );//Store popup.
                    obj.SetParent( GameObject.FindGameObjectWithTag("Canvas").transform );
                    obj.localScale = Vector3.one;
                    obj.localPosition = Vector3.zero;
                    Canvas cav = obj.GetComponent<Canvas>();
                    // The sorting override is applied only when the spawned prefab carries its own
                    // Canvas.
                    if (cav!=null){
                        cav.sortingLayerName= "Bear";
                        cav.sortingOrder = 60;
                    }
                    Destroy(gameObject);
                });
        }
    }
    public void OnClickClose(){
        if (enabled){
            AudioManager.Instance.PlaySoundEffect("UI/close", 1f, 0f, true);
            Close();
        }
    }
    /// <summary>
    /// Shared by the close button and the post-purchase branch of the unlock methods; the enabled
    /// guard makes repeat calls during the animation do nothing.
    /// </summary>
    void Close(){
        if (!enabled)
            return;//already closing.

        RemoveAllVideoListeners();

        enabled = false;
        // For All, the buttons shrink in staggered order (0 to 0.2 s delay), then the Bg child at
        // 0.3 s, and the mask fades only after 1 s so that everything ends, at about 1.3 s, before
        // the destroy. Other types shrink the whole container at once.
        if (shopType == IapShopType.All){
            //close to Map_window[EXIT BUTTON].
            if (btnFullVersion) btnFullVersion.transform.DOKill(false);
            if (btnFullVersion) btnFullVersion.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
            if (btnAllContent) btnAllContent.transform.DOScale(0f, 0.5f).SetDelay(0.1f).SetEase(Ease.InBack);
            if (btnAllLevel) btnAllLevel.transform.DOScale(0f, 0.5f).SetDelay(0.1f).SetEase(Ease.InBack);
            if (btnRestore) btnRestore.transform.DOScale(0f, 0.5f).SetDelay(0.2f).SetEase(Ease.InBack);
            if (btnNoAds) btnNoAds.transform.DOScale(0f, 0.5f).SetDelay(0.2f).SetEase(Ease.InBack);
            if (btnCaracter) btnCaracter.transform.DOScale(0f, 0.5f).SetDelay(0.2f).SetEase(Ease.InBack);
            // The container must have a direct child named Bg, or this line throws.
            container.Find("Bg").transform.DOScale(0f, 0.5f).SetDelay(0.3f).SetEase(Ease.InBack);
            mask.DOFade(0f, 0.3f).SetDelay(1f)
                .OnComplete(()=>{
                    Destroy(gameObject);
                    Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
                });
        }else{
        //close to Map.
            container.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0f, 0.3f).SetDelay(0.4f).OnComplete(()=>{
                Destroy(gameObject);
                Messenger.DispatchEvent("MAP_WINDOW_CLOSE");
            });
        }
    }



    /// <summary>
    /// The handlers are instance methods on this popup, so they must be removed, as OnDestroy does,
    /// to stop store events reaching it after destruction.
    /// </summary>
    void AddIapListener(){
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;

        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    void RemoveIapListener(){

        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;

        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }



    /// <summary>
    /// Maps a completed purchase id to its unlock; an id that matches none of the five products is
    /// ignored.
    /// </summary>
    void OnPurchaseSuccess(string iapId){
        if (iapId.Equals( UnlockManager.full_version )){
            UnlockedFullVersion();
        }else if(iapId.Equals( UnlockManager.all_dressup )){
            UnlockAllDressUp();
        }else if(iapId.Equals( UnlockManager.all_makeup )){
            UnlockAllMakeUp();
        }else if(iapId.Equals( UnlockManager.no_ads )){
            UnlockNoAds();
        }else if(iapId.Equals( UnlockManager.all_caracter )){
            UnlockAllCaracters();
        }
    }
    void OnPurchaseFailed(string iapId){

    }
    void OnPurchaseCancelled(string iapId){


    }
 



    void OnRestoreFailed(string iapId){
    }
    /// <summary>
    /// Unlocks each restored id in order, and a full version id grants everything, so the loop
    /// stops there. Example: [all_makeup, full_version, no_ads] unlocks make-up, then the full
    /// version, and no_ads is never checked. A null or empty array does nothing.
    /// </summary>
    void OnRestoreQuerySuccess(string[] iapIds) {//Query success in both restore and checkunconsume.
        if (iapIds != null && iapIds.Length > 0) {
            for (int i = 0; i < iapIds.Length; i++) {
                string id = iapIds[i];
                if (id.Equals( UnlockManager.full_version )){
                    UnlockedFullVersion();
                    break ;
                }else if(id.Equals( UnlockManager.all_dressup )){
                    UnlockAllDressUp();
                }else if(id.Equals( UnlockManager.all_makeup )){
                    UnlockAllMakeUp();
                }else if(id.Equals( UnlockManager.no_ads )){
                    UnlockNoAds();
                }else if(id.Equals( UnlockManager.all_caracter )){
                    UnlockAllCaracters();
                }
            }
        }
    }


    void OnProductRequestBegin() {
        // Blocks input while a store request is running; OnProductRequestEnd removes the block
        // with a 0.5 argument.
        BlockLayer.Show("BlockLayer");
    }
    void OnProductRequestEnd() {
        BlockLayer.Remove(.5f);
    }
    void OnProductsNotReady() {

    }

    /// <summary>
    /// Saves and broadcasts only the first time, so repeated success or restore results do not fire
    /// the unlock events again, while the button refresh and the close still run each time. It also
    /// sets the ad-removal flag and fires all three category events.
    /// </summary>
    void UnlockedFullVersion(){
        if (!UnlockManager.instance.GetUnlockFullVersion()){
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Messenger.DispatchEvent("EVENT_UNLOCK_MAKEUP");
            Messenger.DispatchEvent("EVENT_UNLOCK_DRESSUP");
            Messenger.DispatchEvent("EVENT_UNLOCK_CARACTERS");
        }
        InitBtns();
        if (shopType != IapShopType.All){//close IapPopUp after purchased
            Close();
        }
    }
    /// <summary>
    /// Same pattern as UnlockedFullVersion, limited to the dress-up pack and its event.
    /// </summary>
    void UnlockAllDressUp(){
        if (!UnlockManager.instance.GetUnlockAllDressUp()){
            UnlockManager.instance.SaveUnlockAllDressUp();
            Messenger.DispatchEvent("EVENT_UNLOCK_DRESSUP");
        }
        InitBtns();
        if (shopType != IapShopType.All){//close IapPopUp after purchased
            Close();
        }
    }
    void UnlockAllCaracters(){
        if (!UnlockManager.instance.GetUnlockAllCaracter()){
            UnlockManager.instance.SaveUnlockAllCaracter();
            Messenger.DispatchEvent("EVENT_UNLOCK_CARACTERS");
        }
        InitBtns();
        if (shopType != IapShopType.All){//close IapPopUp after purchased
            Close();
        }
    }
    void UnlockAllMakeUp(){
        if (!UnlockManager.instance.GetUnlockAllMakeUp()){
            UnlockManager.instance.SaveUnlockAllMakeUp();
            Messenger.DispatchEvent("EVENT_UNLOCK_MAKEUP");
        }
        InitBtns();
        if (shopType != IapShopType.All){//close IapPopUp after purchased
            Close();
        }
    }
    /// <summary>
    /// Unlike the other unlocks, this saves nothing through UnlockManager, fires no event and never
    /// closes the popup, whatever the shop type.
    /// </summary>
    void UnlockNoAds(){
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();
    }
    /// <summary>
    /// Removes every PluginManager subscription, which also covers the closes that destroy the
    /// popup without going through Close.
    /// </summary>
    void OnDestroy()
    {
        RemoveIapListener();
        RemoveAllVideoListeners();
    }
}
