/*
 * Serializable shapes for an Apple receipt validation response: a status and environment, the app
 * receipt, and one InApp entry per purchase. Dates arrive as strings in several forms.
 */
using System;

namespace JALNEDOR.Purchase4.iOS
{
    [Serializable]
    public class InApp
    {
        public int quantity;
        public string product_id;
        public string transaction_id;
        public string original_transaction_id;
        public bool is_trial_period;
        public string app_item_id;
        public string version_external_identifier;
        public string web_order_line_item_id;
        public string purchase_date;
        public string purchase_date_ms;
        public string purchase_date_pst;
        public string original_purchase_date;
        public string original_purchase_date_m;
        public string original_purchase_date_pst;
        public string expires_date;
        public string expires_date_ms;
        public string expires_date_pst;
        public string cancellation_date;
        public string cancellation_date_ms;
        public string cancellation_date_pst;
    }

    [Serializable]
    public class PayloadResponse
    {
        public string environment;
        public PayloadResponseReceipt receipt;
        /// <summary>
        /// Starts at -1 so that a response with no status field is not read as 0, the status
        /// Apple's verifyReceipt uses for a valid receipt.
        /// </summary>
        public int status = -1;
    }

    [Serializable]
    public class PayloadResponseReceipt
    {
        public string receipt_type;
        public int adam_id;
        public int app_item_id;
        public string bundle_id;
        public int application_version;
        public int download_id;
        public string original_application_version;
        public InApp[] in_app;
    }
}
