/*
 * Holds one in-app purchase record and decides whether it counts as an active auto-renewable
 * subscription on a given date. IsActiveAutoRenewableSubscriptionForDate runs its checks in a
 * fixed order and writes the reason for its answer into
 * IsActiveAutoRenewableSubscriptionForDateResponse, so callers must read that property after the
 * call, not before. A purchase counts as a subscription only when it has an expiration date.
 */
using System;

namespace SyreVan.Grids.Storage.Conversion.Apple
{
    public class InAppPurchase
    {
        public int Quantity { get; set; }

        public string ProductIdentifier { get; set; }

        public string TransactionIdentifier { get; set; }

        public string OriginalTransactionIdentifier { get; set; }

        public DateTimeOffset PurchaseDate { get; set; }

        public DateTimeOffset? OriginalPurchaseDate { get; set; }

        public DateTimeOffset? SubscriptionExpirationDate { get; set; }

        public DateTimeOffset? CancellationDate { get; set; }

        public int WebOrderLineItemID { get; set; }

        public bool IsSubscriptionPurchase => SubscriptionExpirationDate.HasValue;

        /// <summary>
        /// Subscriptions show their own PurchaseDate; other purchases prefer OriginalPurchaseDate
        /// and fall back to PurchaseDate when it is null.
        /// </summary>
        public DateTimeOffset DisplayPurchaseDate => SubscriptionExpirationDate != null ? PurchaseDate : (OriginalPurchaseDate ?? PurchaseDate);

        public override string ToString() => $"InAppPurchase Quantity:{Quantity} ProductIdentifier:{ProductIdentifier} TransactionIdentifier:{TransactionIdentifier} OriginaltTransactionIdentifier:{OriginalTransactionIdentifier} PurchaseDate:{PurchaseDate} OriginalPurchaseDate:{OriginalPurchaseDate} SubscriptionExpirationDate:{SubscriptionExpirationDate} CancellationDate:{CancellationDate} WebOrderLineItemId:{WebOrderLineItemID}";

        /// <summary>
        /// Empty until the check first runs; each call overwrites it, so it only describes the most
        /// recent date checked.
        /// </summary>
        public string IsActiveAutoRenewableSubscriptionForDateResponse { get; private set; } = String.Empty;

        /// <summary>
        /// Rejects, in this order, non-subscriptions, cancelled purchases and dates before the
        /// purchase, then allows the date up to the expiration plus a grace period; the first
        /// failing check decides the recorded reason.
        /// </summary>
        public bool IsActiveAutoRenewableSubscriptionForDate(DateTimeOffset date)
        {
            if (!IsSubscriptionPurchase)
            {
                IsActiveAutoRenewableSubscriptionForDateResponse = "Not a subscription purchase (subscription expiration date is null)";
                return false;
            }

            if (CancellationDate != null)
            {
                IsActiveAutoRenewableSubscriptionForDateResponse = $"Purchase was cancelled by Apple (cancellation date ({CancellationDate}) is not null";
                return false;
            }

            if (PurchaseDate > date)
            {
                IsActiveAutoRenewableSubscriptionForDateResponse = $"Purchase date {PurchaseDate} is after date argument ({date})";
                return false;
            }

            // We extend the expiration date to include a grace period of up to 4 days.

            // first figure out the subscription length in days
            var daysInSubscriptionPeriod = (SubscriptionExpirationDate.Value - PurchaseDate);
            // we'll allow a grace period of 10% upto a maximum of four days
            var gracePeriodDays = Math.Min(4.0, daysInSubscriptionPeriod.TotalDays / 10.0);
            // Grace is a tenth of the period, capped at four days: a 30-day period gives 3 days, a
            // 60-day period gives min(4, 6) = 4 days, and a 7-day period gives 0.7 days. If the
            // expiration falls before the purchase date, the grace comes out negative and shortens
            // the window.
            var gracePeriodTimespan = TimeSpan.FromDays(gracePeriodDays);
            // add the grace period to the current expiration date in UTC
            var expiration = SubscriptionExpirationDate.Value.ToUniversalTime() + gracePeriodTimespan;

            // check if the date falls within the expiration date plus the grace period
            if (date > expiration)
            {
                // The message shows the expiration without the grace, while the grace in days is
                // shown alongside it.
                IsActiveAutoRenewableSubscriptionForDateResponse = $"Date argument ({date}) is after subscription expiration date ({SubscriptionExpirationDate}) + grace period of ({gracePeriodDays}) days";
                return false;
            }

            // Also reached when date equals the expiration plus grace exactly, since only a
            // strictly later date fails.
            IsActiveAutoRenewableSubscriptionForDateResponse = "Success";
            return true;
        }
    }
}
