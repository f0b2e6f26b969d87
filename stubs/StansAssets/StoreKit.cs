// Stand-in for Stan's Assets iOS StoreKit types (build only; this is the Android build).
using System;
using System.Collections.Generic;

namespace SA.Common.Models
{
    public class Error
    {
        public int Code;
        public string Message;
    }

    public class Result
    {
        public bool IsSucceeded;
        public Error Error;
    }
}

namespace SA.IOSNative.StoreKit
{
    public enum PurchaseState { Purchased, Restored, Deferred, Failed }

    public class Product
    {
        public string Id, LocalizedPrice;
    }

    public class PurchaseResult
    {
        public string ProductIdentifier, Receipt;
        public PurchaseState State;
    }

    public class RestoreResult : SA.Common.Models.Result { }

    public class PaymentManager : SA.Common.Pattern.Singleton<PaymentManager>
    {
        /// <summary>
        /// Nothing here raises these events.
        /// </summary>
        public static event Action<SA.Common.Models.Result> OnStoreKitInitComplete;
        public static event Action<PurchaseResult> OnTransactionComplete;
        public static event Action<RestoreResult> OnRestoreComplete;
        public List<Product> Products = new List<Product>();
        /// <summary>
        /// Does nothing; StoreKit would finish the transaction.
        /// </summary>
        public void FinishTransaction(string productIdentifier) { }
    }
}
