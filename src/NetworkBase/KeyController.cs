using System.Security.Cryptography;

namespace NetworkBase
{
    /// <summary>
    /// The key the server checks before it applies a purchase: the hash of the purchase data it sent.
    /// </summary>
    public class KeyController
    {
        public byte[] GeneratePurchaseKey(byte[] purchaseData)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(purchaseData);
            }
        }
    }
}
