/*
 * Parses certificate text into an X509Certificate2, recording success in IsValid instead of
 * throwing when the bytes are not a readable certificate.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Shared.Security.Signing
{
    public class PEMEncodedX509Cert
    {
        public PEMEncodedX509Cert(string pemEncodedCertString)
        {
            // Null or empty text throws before any parsing.
            if (string.IsNullOrEmpty(pemEncodedCertString))
            {
                throw new ArgumentException(nameof(pemEncodedCertString));
            }

            var bytes = Encoding.ASCII.GetBytes(pemEncodedCertString);

            try
            {
                // On CryptographicException IsValid stays false and X509Cert stays null.
                X509Cert = new X509Certificate2(bytes);
                IsValid = true;
            }
            catch (CryptographicException)
            {
            }
        }

        public bool IsValid { get; private set; }

        public X509Certificate2 X509Cert { get; private set; }
    }
}
