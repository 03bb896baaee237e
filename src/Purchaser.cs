using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// Store on model_purchasing: key packs, the ad removal and the world unlocks. One purchase is
/// pending at a time; its callbacks are kept until the store answers.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {
	const string packageRemoveAds = "bank_package_3";
	/// <summary>
	/// Worlds 2 to 5 have a lock that can be opened; world 1 is always open.
	/// </summary>
	const int worldCount = 5;

	IStoreController storeController;
	IExtensionProvider storeExtensionProvider;
	Dictionary<string, string> priceList = new Dictionary<string, string>();
	System.Action funcSucces;
	System.Action funcFail;

	public void DebugLog(string message) {
	}

	/// <summary>
	/// Initialised in Awake, so the bank's Start already reads the prices. Key packs are bought
	/// again and again, the ad removal and the world unlocks once.
	/// </summary>
	void Awake() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("bank_package_1", ProductType.Consumable);
		builder.AddProduct("bank_package_2", ProductType.Consumable);
		builder.AddProduct(packageRemoveAds, ProductType.NonConsumable);
		for (int i = 2; i <= worldCount; i++) {
			builder.AddProduct("unlock_world_" + i, ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	bool IsInitialized() {
		return storeController != null && storeExtensionProvider != null;
	}

	/// <summary>
	/// The store's price string of the product; empty when the store does not know it.
	/// </summary>
	public string TryGetPriceById(string id) {
		string price;
		if (priceList.TryGetValue(id, out price)) {
			return price;
		}
		return string.Empty;
	}

	public void UpdatePriceList() {
		priceList.Clear();
		if (IsInitialized()) {
			foreach (Product product in storeController.products.all) {
				priceList[product.definition.id] = product.metadata.localizedPriceString;
			}
		}
	}

	/// <summary>
	/// The store's answer calls succes (processed) or fail (failed); an uninitialised store or an
	/// unknown product fails at once.
	/// </summary>
	public void BuyMethod(string id, System.Action succes, System.Action fail) {
		funcSucces = succes;
		funcFail = fail;
		Product product = IsInitialized() ? storeController.products.WithID(id) : null;
		if (product != null) {
			DebugLog("BuyMethod " + id);
			storeController.InitiatePurchase(product);
		} else {
			DebugLog("BuyMethod FAIL. Not initialized or unknown product " + id);
			EndPurchase(false);
		}
	}

	public void RestorePurchases(System.Action succes, System.Action fail) {
		if (!IsInitialized()) {
			DebugLog("RestorePurchases FAIL. Not initialized.");
			fail();
			return;
		}
		storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) => {
			DebugLog("RestorePurchases result " + result);
			if (result) {
				succes();
			} else {
				fail();
			}
		});
	}

	void EndPurchase(bool is_succes) {
		System.Action func = is_succes ? funcSucces : funcFail;
		funcSucces = null;
		funcFail = null;
		if (func != null) {
			func();
		}
	}

	#region STORE LISTENER
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		DebugLog("OnInitialized");
		storeController = controller;
		storeExtensionProvider = extensions;
		UpdatePriceList();
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		DebugLog("OnInitializeFailed " + error);
	}

	/// <summary>
	/// A purchase made now is reported as a payment. A restored ad removal arrives here with no
	/// purchase pending, so it removes the ads itself; a bought one is handled by the bank.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		Product product = args.purchasedProduct;
		string id = product.definition.id;
		DebugLog("ProcessPurchase " + id);
		if (funcSucces != null) {
			GameObject.Find("model_analytics").GetComponent<ModelAnalytics>().SendRealPayment(id, product.definition.type.ToString(),
				(double)product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
		}
		else if (id == packageRemoveAds) {
			GameObject.Find("model_ads").GetComponent<RewardsAds>().RemoveInterstitialAndBanner();
		}
		EndPurchase(true);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		DebugLog("OnPurchaseFailed " + product.definition.id + " " + reason);
		EndPurchase(false);
	}
	#endregion
}
