/*
 * Store service whose payment processor is a StoreKitPaymentProcessor, handed to the base class at
 * construction. CheckSKU forwards to that processor and turns any exception into a report and a
 * false result.
 */
using Service;
using Store.Payment;
using System;

namespace Store
{
    public sealed class StoreManager : AbstractStoreManager, StoreService, SharedService
    {
        public StoreManager()
            : base(CreatePaymentProcessor())
        {
        }

        /// <summary>
        /// Check if this SKU is valid
        /// </summary>
        /// <param name="sku">The SKU to buy</param>
        public bool CheckSKU(string sku)
        {
            var valid = false;

            try
            {
                // If the processor throws, valid stays false, so a failed check reads as an
                // invalid SKU.
                valid = Processor.CheckSKU(sku);
            }
            catch (Exception e)
            {
                LogHelper.SendReport("CheckSKU exception",
                    string.Format("StoreManager.CheckSKU: sku {0} caused exception {1}", sku, e.Message), null);
            }

            return valid;
        }

        /// <summary>
        /// Static because it runs in the base constructor argument, where instance members cannot
        /// be used.
        /// </summary>
        private static IPaymentProcessor CreatePaymentProcessor()
        {
            IPaymentProcessor processor = new StoreKitPaymentProcessor();
            
            return processor;
        }
    }
}
