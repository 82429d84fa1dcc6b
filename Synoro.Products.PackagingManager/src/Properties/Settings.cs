using System.Configuration;

namespace Synoro.Products.PackagingManager.Properties
{
    /// <summary>
    /// The add-in's settings: the key-file names, the licence request key and the client-server
    /// choices of the user.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("DataImportPublicKey.xml")]
        public string DataImportPublicKeyFile => (string)this[nameof(DataImportPublicKeyFile)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("DataImportPrivateKey.xml")]
        public string DataImportPrivateKeyFile => (string)this[nameof(DataImportPrivateKeyFile)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("DataExportPublicKey.xml")]
        public string DataExportPublicKeyFile => (string)this[nameof(DataExportPublicKeyFile)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("DataExportPrivateKey.xml")]
        public string DataExportPrivateKeyFile => (string)this[nameof(DataExportPrivateKeyFile)];

        /// <summary>
        /// The key that encrypts the licence request password. It ships empty; the product owner
        /// sets it in the add-in's configuration.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string LicenseRequestKey => (string)this[nameof(LicenseRequestKey)];

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ServerUrl
        {
            get => (string)this[nameof(ServerUrl)];
            set => this[nameof(ServerUrl)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int UseEncryptedClientServerTransfer
        {
            get => (int)this[nameof(UseEncryptedClientServerTransfer)];
            set => this[nameof(UseEncryptedClientServerTransfer)] = value;
        }
    }
}
