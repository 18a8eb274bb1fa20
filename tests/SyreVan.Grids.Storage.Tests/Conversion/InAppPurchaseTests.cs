/*
 * Checks when an in-app purchase counts as an active auto-renewing subscription: until its expiry
 * plus a grace period of a tenth of its length, capped at four days. It never counts when
 * cancelled, when it has no expiry date, or before the purchase.
 */
using System;
using SyreVan.Grids.Storage.Conversion.Apple;

namespace SyreVan.Grids.Storage.Tests.Conversion
{
    public class InAppPurchaseTests
    {
        /// <summary>
        /// A fixed purchase time, so every expiry in the tests is exact.
        /// </summary>
        private static readonly DateTimeOffset Bought = new DateTimeOffset(2025, 3, 1, 12, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// A subscription that expires the given number of days after purchase.
        /// </summary>
        private static InAppPurchase Subscription(int days) => new InAppPurchase
        {
            ProductIdentifier = "grid.subscription",
            PurchaseDate = Bought,
            SubscriptionExpirationDate = Bought.AddDays(days)
        };

        [Theory]
        [InlineData(30, 2.9, true)]   // a month's grace is a tenth of it: 3 days
        [InlineData(30, 3.1, false)]
        [InlineData(365, 3.9, true)]  // never more than 4 days
        [InlineData(365, 4.1, false)]
        public void ASubscriptionIsActiveUntilItsExpiryAndAGracePeriodOfATenthOfItsLengthAtMostFourDays(int days, double daysAfterExpiry, bool active)
        {
            var purchase = Subscription(days);

            // Dates are taken relative to expiry; for 365 days a tenth would be 36.5 days, so the
            // four-day cap applies.
            Assert.Equal(active, purchase.IsActiveAutoRenewableSubscriptionForDate(purchase.SubscriptionExpirationDate.Value.AddDays(daysAfterExpiry)));
        }

        [Fact]
        public void ACancelledOneTimeOrNotYetMadePurchaseIsNoActiveSubscription()
        {
            var cancelled = Subscription(30);
            // Cancelled two days in and checked on day three, still before its 30-day expiry, so
            // only the cancellation makes it inactive.
            cancelled.CancellationDate = Bought.AddDays(2);
            // No expiry date is set, as for a one-time purchase.
            var oneTime = new InAppPurchase { ProductIdentifier = "grid.symbols", PurchaseDate = Bought };

            Assert.False(cancelled.IsActiveAutoRenewableSubscriptionForDate(Bought.AddDays(3)));
            Assert.False(oneTime.IsActiveAutoRenewableSubscriptionForDate(Bought.AddDays(3)));
            Assert.False(Subscription(30).IsActiveAutoRenewableSubscriptionForDate(Bought.AddDays(-1)));
        }
    }
}
