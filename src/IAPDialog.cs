/*
 * Runs the in-game currency shop and acts as the Unity IAP store listener. The static intc getter
 * creates the dialog once from a Resources prefab and caches it. show reparents the dialog,
 * animates it in and logs where it was opened from. Start fills iapDc and the pack labels, shows a
 * one-time alert, and connects an AndroidIapppay component's delegates. Every completion path
 * hides the wait overlay, and the paths that grant currency add the pack's "value" to GData money
 * and refresh fsTxt.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;

public class IAPDialog : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Both are stored by OnInitialized and are null until the store has finished initializing.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    static IAPDialog _intc;

    public static IAPDialog intc {
        get {
            // Unity's overloaded == also treats a destroyed dialog as null, so a destroyed
            // instance is replaced by a fresh copy of the prefab.
            if (_intc == null) {
                GameObject obj = Resources.Load<GameObject> ("IAPDialog");
                GameObject tDialog = Instantiate (obj);
                // The copy starts inactive, so its Start (and therefore initIAP) only runs once
                // show first activates it.
                tDialog.SetActive (false);
                _intc = tDialog.GetComponent<IAPDialog> ();
            }

            return _intc;
        }
    }

    /// <summary>
    /// Each entry's GameObject name must equal a product id such as "item1" to receive a store
    /// price, and position i is labelled from iapDc["item" + (i + 1)].
    /// </summary>
    public GameObject[] itemList;
    public GameObject waitObj;
    public Text fsTxt;
    /// <summary>
    /// Keyed by product id. The inner "value" key is the currency granted, parsed as a float, and
    /// "usd" is the analytics price, parsed as a decimal; the other inner keys are not read in this
    /// class.
    /// </summary>
    Dictionary<string, Dictionary<string, string>> iapDc = new Dictionary<string, Dictionary<string, string>> ();
    /// <summary>
    /// paySuccess uses this as the iapDc key, so it must hold a key such as "item2" before that
    /// callback fires.
    /// </summary>
    string purchaseID;
    AndroidIapppay iapppay;

    public void show (Transform parent = null)
    {
        if (parent != null) {
            transform.SetParent (parent);
        }

        // Scale is reset to one first because the From() tween below animates from 0.5 back to the
        // current scale, with an OutBack ease over 0.3 seconds.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        gameObject.SetActive (true);
        gameObject.transform.DOScale (new Vector3 (0.5f, 0.5f, 1), 0.3f).From ().SetEase (Ease.OutBack);
        fsTxt.text = GData.fixMoney;

        // The "from" tag is "nil" when there is no parent, "over" when the parent is named
        // gameOverPanel, and "gear" for any other parent.
        string from = "nil";
        if (parent != null) {
            if (parent.gameObject.name == "gameOverPanel") {
                from = "over";
            } else {
                from = "gear";
            }
        }

        string eventName = "openIAP";
        Dictionary<string,object> eventDic = new Dictionary<string, object> ();
        eventDic.Add ("from", from);
        eventDic.Add ("d", GData.deadCount);
        eventDic.Add ("maxd", GData.maxDays);
        //打开钻石面板
        UnityEngine.Analytics.Analytics.CustomEvent (eventName, eventDic);
    }

    public void hide ()
    {
        gameObject.SetActive (false);
        SoundMgr.instance.playEft ("sfx/btn");
    }

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log ("IAP OnInitialized");
        this.controller = controller;
        this.extensions = extensions;


        // For each store product, every itemList entry is checked by name, and a match gets the
        // localized price in its "price/txt" child; a product with no matching entry is only
        // logged.
        foreach (Product p in controller.products.all) {
            Debug.Log (p.metadata.localizedTitle + " : " + p.metadata.localizedPriceString);
            for (int i = 0; i < itemList.Length; ++i) {
                if (itemList [i].name == p.definition.id) {
                    itemList [i].transform.Find ("price/txt").GetComponent<Text> ().text = p.metadata.localizedPriceString;
                }
            }
        }


        hideLoading ();
    }


    public void OnInitializeFailed (InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log ("IAP OnInitializeFailed" + error.ToString ());
        hideLoading ();
    }


    public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log ("IAP OnPurchaseFailed" + i.metadata.localizedTitle + " reason:" + p.ToString ());
        hideLoading ();
    }


    /// <summary>
    /// Currency is granted before the analytics call, and both look up iapDc by the product id. The
    /// "usd" string is parsed with the invariant culture so "0.99" reads the same on every device
    /// locale. Returning Complete tells Unity IAP the consumable has been handled.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
    {
        purchaseSuccess (e.purchasedProduct.definition.id);

        UnityEngine.Analytics.Analytics.Transaction (e.purchasedProduct.definition.id, decimal.Parse (iapDc [e.purchasedProduct.definition.id] ["usd"], System.Globalization.CultureInfo.InvariantCulture), "USD");

        return PurchaseProcessingResult.Complete;
    }

    void Start ()
    {
        // initIAP runs first so iapDc is filled before any payment callback can look a pack up.
        initIAP ();

        // The ES2 key "alipayTip" is saved even when neither panel type matched, so the alert is
        // attempted at most once per save.
        if (!ES2.Exists ("alipayTip")) {
            if (UIMgr.instance.curPanel is UIGameMain) {
                UIMgr.instance.gameMain.alert ("提示:\n购买完成后请返回游戏，切勿直接退到桌面!");
            } else if (UIMgr.instance.curPanel is UITitlePanel) {
                UIMgr.instance.titlePanel.alert ("提示:\n购买完成后请返回游戏，切勿直接退到桌面!");
            }
            ES2.Save (1, "alipayTip");         
        }

        // An existing object named IAPppayObj is reused; otherwise a new GameObject carrying the
        // component is created.
        GameObject tIapppayObj = GameObject.Find ("IAPppayObj");
        if (tIapppayObj == null) {
            tIapppayObj = new GameObject ().AddComponent<AndroidIapppay> ().gameObject;
        }

        iapppay = tIapppayObj.GetComponent<AndroidIapppay> ();

        iapppay.init ();
        // The delegates are assigned after init, so they only receive results that arrive after
        // Start.
        iapppay._paySuccess = paySuccess;
        iapppay._payCallback = payCallback;
    }

    private void paySuccess ()
    {
        hideLoading ();
        GData.addMoney (float.Parse (iapDc [purchaseID] ["value"]));
        fsTxt.text = GData.fixMoney;
    }

    /// <summary>
    /// reason and tip are ignored, and only the overlay is hidden.
    /// </summary>
    private void payCallback (string reason, string tip)
    {
        hideLoading ();
    }

    /// <summary>
    /// Registers six consumables, each with one id used for both stores, then starts Unity IAP with
    /// this object as the listener. The outcome arrives at OnInitialized or OnInitializeFailed.
    /// </summary>
    void setupIAP ()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());

        builder.AddProduct ("item1", ProductType.Consumable, new IDs () {
            { "com.quanera.drawcardlife.item1", "AppleAppStore" },
            { "com.quanera.drawcardlife.item1", "GooglePlay" },
        });

        builder.AddProduct ("item2", ProductType.Consumable, new IDs () {
            { "com.quanera.drawcardlife.item2", "AppleAppStore" },
            { "com.quanera.drawcardlife.item2", "GooglePlay" },
        });

        builder.AddProduct ("item3", ProductType.Consumable, new IDs () {
            { "com.quanera.drawcardlife.item3", "AppleAppStore" },
            { "com.quanera.drawcardlife.item3", "GooglePlay" },
        });

        builder.AddProduct ("item4", ProductType.Consumable, new IDs () {
            { "com.quanera.drawcardlife.item4", "AppleAppStore" },
            { "com.quanera.drawcardlife.item4", "GooglePlay" },
        });

        builder.AddProduct ("item5", ProductType.Consumable, new IDs () {
            { "com.quanera.drawcardlife.item5", "AppleAppStore" },
            { "com.quanera.drawcardlife.item5", "GooglePlay" },
        });

        builder.AddProduct ("item6", ProductType.Consumable, new IDs () {
            { "com.quanera.drawcardlife.item6", "AppleAppStore" },
            { "com.quanera.drawcardlife.item6", "GooglePlay" },
        });


        UnityPurchasing.Initialize (this, builder);
    }

    void initIAP ()
    {
        Debug.Log ("initIAP");
        iapDc ["item1"] = new Dictionary<string, string> { { "gc", "com.quanera.drawcardlife.item1" }, { "value", "60" }, { "usd", "0.99" }, { "iapppay", "1" }, { "cn", "2" }, { "gp", "com.quanera.dcl.item1" } };
        iapDc ["item2"] = new Dictionary<string, string> { { "gc", "com.quanera.drawcardlife.item2" }, { "value", "150" }, { "usd", "1.99" }, { "iapppay", "2" }, { "cn", "5" }, { "gp", "com.quanera.dcl.item2" } };
        iapDc ["item3"] = new Dictionary<string, string> { { "gc", "com.quanera.drawcardlife.item3" }, { "value", "700" }, { "usd", "4.99" }, { "iapppay", "3" }, { "cn", "20" }, { "gp", "com.quanera.dcl.item3" } };
        iapDc ["item4"] = new Dictionary<string, string> { { "gc", "com.quanera.drawcardlife.item4" }, { "value", "2000" }, { "usd", "9.99" }, { "iapppay", "4" }, { "cn", "40" }, { "gp", "com.quanera.dcl.item4" } };
        iapDc ["item5"] = new Dictionary<string, string> { { "gc", "com.quanera.drawcardlife.item5" }, { "value", "12000" }, { "usd", "49.99" }, { "iapppay", "5" }, { "cn", "200" }, { "gp", "com.quanera.dcl.item5" } };
        iapDc ["item6"] = new Dictionary<string, string> { { "gc", "com.quanera.drawcardlife.item6" }, { "value", "26000" }, { "usd", "99.99" }, { "iapppay", "6" }, { "cn", "400" }, { "gp", "com.quanera.dcl.item6" } };
        for (int i = 0; i < itemList.Length; ++i) {
            Text tText = itemList [i].transform.Find ("Text").GetComponent<Text> ();
            // The "fatesand2" translation is a format string whose {0} receives the pack's value,
            // for example "700" for item3. An itemList longer than six would request "item7" and
            // fail.
            tText.text = string.Format (LocalizationManager.GetTermTranslation ("fatesand2"), iapDc ["item" + (i + 1)] ["value"]);
        }
        hideLoading ();
    }

    void purchaseSuccess (string id)
    {
        hideLoading ();
        // For example, "item1" adds 60 and "item6" adds 26000.
        GData.addMoney (float.Parse (iapDc [id] ["value"]));
        fsTxt.text = GData.fixMoney;
    }

    public void buyItem (string id)
    {
        purchaseSuccess (id);
    }

    void showLoading ()
    {
        waitObj.SetActive (true);
        string tContent = LocalizationManager.GetTermTranslation ("loading");
        // DOText types the text out over 2 seconds and loops forever (-1); hideLoading only
        // deactivates the object.
        waitObj.transform.GetChild (0).GetComponent<Text> ().DOText (tContent, 2f).SetEase (Ease.Linear).SetLoops (-1);
    }

    void hideLoading ()
    {
        waitObj.SetActive (false);
    }
}
