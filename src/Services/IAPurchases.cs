using UnityEngine;
using UnityEngine.Purchasing;
using Bumperball.UI.ThemeSelection;
using System.Collections.Generic;

namespace Bumperball.Services
{
	public class IAPurchases : MonoBehaviour, IStoreListener 
	{
		private static IStoreController storeController;
		private static IExtensionProvider extensionProvider;
		private static List< string > products;

		private void Start()
		{
			products = new List< string >()	{ "canyaeastvest",			// 0
												"thering", 				// 1
												"meowcat", 				// 2
												"chaqostand", 			// 3
												"punkrobot", 			// 4
												"lukemoonwalker", 		// 5
												"thewreckingball", 		// 6
												"thegreatwizard", 		// 7
												"tonalddrumpf", 		// 8
												"eagleeye",				// 9
												"ashcatchem",			// 10
												"bronaldo",				// 11
												"martycantfly",			// 12
												"muchdoge",				// 13
												"datvideogamedude",		// 14
												"8810",					// 15
												"shiathebuff",			// 16
												"nodeflato",			// 17
												"knockoutartist",		// 18
												"unlockallcharacters",	// 19
												"noads" };				// 20

			if( storeController == null )
				Initialize();
		}

		private void Initialize()
		{
			if( IsInitialized() )
			{
				return;
			}

			var builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );

			foreach( string name in products )
				builder.AddProduct( name, ProductType.NonConsumable );

			UnityPurchasing.Initialize( this, builder );
		}

		//Check if this script has been initialized
		private bool IsInitialized()
		{
			return storeController != null && extensionProvider != null;
		}
			
		//Unlocks all content except no ads perk
		public void BuyAll()
		{
			Buy( products[ 19 ] );
		}

		//Unlocks no ads perk
		public void BuyNoAds()
		{
			Buy( products[ 20 ] );
		}

		//Unlocks one theme only
		public void BuyTheme( int themeId )
		{
			Buy( products[ themeId - 2 ]  );
		}

		private void Buy( string productId )
		{
			if (IsInitialized())
			{
				// Look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = storeController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
					// Asynchronously
					storeController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}

		public void OnInitialized( IStoreController controller, IExtensionProvider extensions )
		{
			Debug.Log( "OnInitialized: PASS" );
			storeController = controller;
			extensionProvider = extensions;
		}

		public void OnInitializeFailed( InitializationFailureReason error )
		{
			Debug.Log( "OnInitializeFailed:" + error );
		}

		public PurchaseProcessingResult ProcessPurchase( PurchaseEventArgs args )
		{
			for( int i = 0; i < products.Count - 2; i += 1 )
			{	
				if( string.Equals( args.purchasedProduct.definition.id, products[ i ], System.StringComparison.Ordinal ) )
				{
					Debug.Log( string.Format( "ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id ) );
					ThemeHelper.UnlockTheme( i + 2 );
				}
			}

			if( string.Equals( args.purchasedProduct.definition.id, products[ 19 ], System.StringComparison.Ordinal ) )
			{
				Debug.Log( string.Format( "ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id ) );

				for( int i = 0; i < products.Count - 2; i += 1 )
					ThemeHelper.UnlockTheme( i + 2 );
			}

			if( string.Equals( args.purchasedProduct.definition.id, products[ 20 ], System.StringComparison.Ordinal ) )
			{
				Debug.Log( string.Format( "ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id ) );
				PlayerPrefs.SetInt( "noads", 1 );
			}
				
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",product.definition.storeSpecificId, failureReason));
		}
	}
}
