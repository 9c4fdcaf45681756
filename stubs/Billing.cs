// Stand-in for the app store's billing service, which is not rebuilt: every purchase is answered
// unpaid on a later frame. Only a test's own call of PayFromNowOn makes it answer paid.
using System;

namespace UnityEngine.Purchasing
{
    public static class BillingStore
    {
        static bool pays;

        public static void PayFromNowOn(bool paid) => pays = paid;

        public static void Purchase(string productId, Action<string, bool> answer)
        {
            bool paid = pays;
            Engine.nextFrame.Add(() => answer(productId, paid));
        }
    }
}
