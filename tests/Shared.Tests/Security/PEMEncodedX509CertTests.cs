/*
 * Checks that PEMEncodedX509Cert parses PEM text into an X509 certificate and reports validity,
 * and how it treats text that is not a certificate.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Shared.Security.Signing;
using Xunit;

namespace Shared.Tests.Security
{
    public class PEMEncodedX509CertTests
    {
        [Fact]
        public void PemCertificateIsReadAndValid()
        {
            using var key = ECDsa.Create();
            // A throwaway self-signed ECDSA certificate valid for one day gives real PEM text
            // without files; matching thumbprints show the parsed certificate is the same one.
            using var cert = new CertificateRequest("CN=test", key, HashAlgorithmName.SHA256).CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));

            var pem = new PEMEncodedX509Cert(cert.ExportCertificatePem());

            Assert.True(pem.IsValid);
            Assert.Equal(cert.Thumbprint, pem.X509Cert.Thumbprint);
        }

        [Fact]
        public void BadTextIsInvalidOrRejected()
        {
            // Non-empty junk yields an invalid object with no certificate instead of an exception,
            // while an empty string is rejected at construction.
            var pem = new PEMEncodedX509Cert("not a certificate");

            Assert.False(pem.IsValid);
            Assert.Null(pem.X509Cert);
            Assert.Throws<ArgumentException>(() => new PEMEncodedX509Cert(""));
        }
    }
}
