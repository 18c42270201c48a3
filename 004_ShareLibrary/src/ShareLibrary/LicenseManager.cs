/*
 * Signs and checks license records with RSA and SHA-256. SignLicenseData and VerifyLicense build
 * the same payload from a LicenseTB and serialize it with one set of JSON options, so a signature
 * holds only while those fields, their formatting and the serializer settings stay the same. The
 * private key comes from the constructor or from an embedded resource, and the public key always
 * comes from an embedded resource of the key assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using DBModel;
using DBModel.Models;

namespace ShareLibrary
{
    public class LicenseManager
    {
        private readonly JsonSerializerOptions jsonSerializerOptions;
        private readonly Assembly keySource;
        private readonly string privateKeyPem;

        public LicenseManager() : this(null, null) { }

        public LicenseManager(Assembly keySource) : this(keySource, null) { }

        public LicenseManager(Assembly keySource, string privateKeyPem)
        {
            // Without an assembly, keys are read from this library's own resources; a blank
            // private key string falls back to the embedded private key file.
            this.keySource = keySource ?? Assembly.GetExecutingAssembly();
            this.privateKeyPem = string.IsNullOrWhiteSpace(privateKeyPem) ? null : privateKeyPem;
            // Null naming policies keep property names exactly as declared, and turning off
            // indentation keeps the signed byte sequence compact and fixed.
            this.jsonSerializerOptions = new JsonSerializerOptions
            {
                WriteIndented = false,
                PropertyNamingPolicy = null,
                DictionaryKeyPolicy = null,
            };
        }

        public static string FormatExpiration(DateTime? expirationDate)
        {
            // Invariant culture keeps the signed date text the same on every machine; a missing
            // date becomes an empty string.
            return expirationDate?.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) ?? "";
        }

        private string LoadPem(string fileName)
        {
            // Resource names take the form AssemblyName.Resources.fileName; a missing resource
            // throws FileNotFoundException.
            var embeddedResourceName = $"{keySource.GetName().Name}.Resources.{fileName}";
            using var stream = keySource.GetManifestResourceStream(embeddedResourceName)
                ?? throw new FileNotFoundException($"Resource '{embeddedResourceName}' not found.");
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        private string LoadPrivateKeyPem() => privateKeyPem ?? LoadPem("private_key.pem");
        private string LoadPublicKeyPem() => LoadPem("public_key.pem");

        public SignedLicense SignLicenseData(LicenseTB license)
        {
            try
            {
                var licenseData = new LicensePayload
                {
                    LicKey = license.LicKey,
                    ClientId = license.ClientId?.ToString() ?? Guid.Empty.ToString(),
                    ExpirationDate = FormatExpiration(license.ExpirationDate),
                    LicenseStatus = license.LicenseStatus,
                    SelectedTimeType = license.SelectedTimeType,
                    ExtraStationsAmt = license.ExtraStationsAmt
                };

                var payloadJson = this.ToJsonString(licenseData);

                using var rsa = RSA.Create();
                rsa.ImportFromPem(this.LoadPrivateKeyPem().AsSpan());

                var data = Encoding.UTF8.GetBytes(payloadJson);
                // Uses SHA-256 with PKCS#1 v1.5 padding; VerifyLicense must use the same pair.
                var signature = rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);

                return new SignedLicense
                {
                    LicensePayload = payloadJson,
                    Signature = Convert.ToBase64String(signature)
                };
            }
            catch (Exception)
            {
                // Any failure, such as a missing or unreadable key, returns null instead of
                // throwing an exception.
                return null;
            }
        }

        public bool VerifyLicense(LicenseTB license)
        {
            // Rebuilt from the current record exactly as in SignLicenseData; any changed field
            // changes the bytes, and the check then fails.
            var licenseData = new LicensePayload
            {
                LicKey = license.LicKey,
                ClientId = license.ClientId?.ToString() ?? Guid.Empty.ToString(),
                ExpirationDate = FormatExpiration(license.ExpirationDate),
                LicenseStatus = license.LicenseStatus,
                SelectedTimeType = license.SelectedTimeType,
                ExtraStationsAmt = license.ExtraStationsAmt
            };

            var signedLicense = new SignedLicense
            {
                LicensePayload = this.ToJsonString(licenseData),
                Signature = license.Signature
            };

            if (string.IsNullOrEmpty(signedLicense.LicensePayload) || string.IsNullOrEmpty(signedLicense.Signature))
            {
                Console.WriteLine("Error: Empty payload or signature.");
                return false;
            }

            var dataBytes = Encoding.UTF8.GetBytes(signedLicense.LicensePayload);
            // A signature that is not valid Base64 throws FormatException here, and this method
            // does not catch it.
            var signatureBytes = Convert.FromBase64String(signedLicense.Signature);

            using var rsa = RSA.Create();
            rsa.ImportFromPem(this.LoadPublicKeyPem().AsSpan());

            byte[] hash;
            using (var sha256 = SHA256.Create())
            {
                hash = sha256.ComputeHash(dataBytes);
            }
            // Hashing first and then calling VerifyHash checks the same thing as VerifyData over
            // the payload bytes.
            return rsa.VerifyHash(hash, signatureBytes, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        public string ToJsonString(LicensePayload licenseData)
        {
            return JsonSerializer.Serialize(licenseData, this.jsonSerializerOptions);
        }
    }

    public class SignedLicense
    {
        public string LicensePayload { get; set; }
        public string Signature { get; set; }
    }
}
