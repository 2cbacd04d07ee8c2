// Stand-ins for the game's outside services, which can't be had here. Each does the service's part plainly
// and prints what it did: sign-in and leaderboards (UnityEngine.Social, GooglePlayGames), analytics
// (UnityEngine.Analytics), video ads (UnityEngine.Advertisements), interstitial ads (GoogleMobileAds.Api),
// the store (UnityEngine.Purchasing: never paid) and the cross-promotion plug-in (CrossPromotion).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    public static class Social {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Console.WriteLine("achievement: {0} at {1}%", achievementID, progress);
            // The callback runs at once, inside this call, always with success, whereas the real
            // service can report failure.
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Console.WriteLine("leaderboard: score {0} sent to {1}", score, board);
            callback(true);
        }

        public static void ShowLeaderboardUI() { Console.WriteLine("leaderboard: UI shown"); }
    }
}

namespace UnityEngine.SocialPlatforms {
    public class LocalUser {
        public void Authenticate(Action<bool> callback) {
            Console.WriteLine("sign-in: user authenticated");
            callback(true);
        }
    }
}

namespace GooglePlayGames.BasicApi {
    public class PlayGamesClientConfiguration {
        public class Builder {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames {
    public class PlayGamesPlatform {
        public static bool DebugLogEnabled;

        /// <summary>
        /// The configuration is ignored.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }

        public static void Activate() { Console.WriteLine("sign-in: Play Games activated"); }
    }
}

namespace UnityEngine.Analytics {
    public static class Analytics {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null) {
            string data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(entry => entry.Key + "=" + entry.Value));
            Console.WriteLine("analytics: " + customEventName + data);
        }
    }
}

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static bool isShowing { get; private set; }

        /// <summary>
        /// This always reports ready, so an ad never has to load first.
        /// </summary>
        public static bool IsReady() { return true; }

        public static void Show(string placementId, ShowOptions options) {
            isShowing = true;
            Console.WriteLine("ad: video shown");
            isShowing = false;
            // By this point isShowing is already false again, and the result is always Finished,
            // given inside Show rather than after the ad closes.
            options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace GoogleMobileAds.Api {
    public class AdRequest {
        public class Builder {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd {
        private readonly string unitId;
        private bool loaded;

        public InterstitialAd(string unitId) { this.unitId = unitId; }

        public void LoadAd(AdRequest request) {
            loaded = true;
            Console.WriteLine("ad: interstitial {0} loaded", unitId);
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// This shows whether or not LoadAd ran, and the ad stays loaded after showing, whereas a
        /// real interstitial is used once and must be loaded again.
        /// </summary>
        public void Show() { Console.WriteLine("ad: interstitial {0} shown", unitId); }
    }
}

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }
    public enum PurchaseFailureReason { PaymentDeclined, UserCancelled }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition {
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product {
        public Product(ProductDefinition definition, bool availableToPurchase) {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.FirstOrDefault(product => product.definition.id == id); }
    }

    public class PurchaseEventArgs {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.all.Add(new Product(new ProductDefinition(id, type), true));
            return this;
        }
    }

    public static class UnityPurchasing {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            Console.WriteLine("store: initialized with {0} products", builder.products.all.Count);
            Store store = new Store { listener = listener, products = builder.products };
            // OnInitialized runs inside Initialize, with one object serving as both controller and
            // extensions, while Unity IAP calls it back later.
            listener.OnInitialized(store, store);
        }

        // No payment can be made here: every purchase comes back unpaid.
        private class Store : IStoreController, IExtensionProvider {
            public IStoreListener listener;

            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product) {
                Console.WriteLine("store: {0} not paid", product.definition.id);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
