/*
 * Exposes one synchronized Settings instance through Default, with typed getters over the base
 * class's string-keyed store. User-scoped values have setters, and a SettingsSaving handler
 * touches each of them before a save. Application-scoped values have only getters. Each property
 * reads the key string written in its getter, and the base class indexer throws when no setting
 * has that name.
 */
namespace DalteVel.Properties
{
    /// <summary>
    /// The Upgrader's settings. Save() keeps the user's changes to the user-scoped ones. The two
    /// fixed addresses of the board are application-scoped: a site sets them in the
    /// applicationSettings of Upgrader.exe.config (App.config).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// ApplicationSettingsBase.Synchronized wraps the instance so that the base class
        /// serializes access to its values across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public Settings()
        {
            // Mono writes a user setting still at its default as an empty value, which reads back
            // as blank; a value set again is written as it is.
            this.SettingsSaving += delegate
            {
                // Assigning each user-scoped value to itself marks it as changed and no longer at
                // its default. The save then writes the real value instead of skipping it as
                // untouched.
                foreach (global::System.Configuration.SettingsPropertyValue value in this.PropertyValues)
                {
                    // Only values that carry the user-scoped attribute are touched;
                    // application-scoped ones are left alone, since the default provider never
                    // saves them.
                    if (value.Property.Attributes.Contains(typeof(global::System.Configuration.UserScopedSettingAttribute)))
                    {
                        value.PropertyValue = value.PropertyValue;
                    }
                }
            };
        }

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192.168.0.254")]
        public string IpAddr
        {
            get
            {
                return ((string)(this["IpAddr"]));
            }
            set
            {
                this["IpAddr"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192.168.0.254")]
        public string DriverIP
        {
            get
            {
                return ((string)(this["DriverIP"]));
            }
            set
            {
                this["DriverIP"] = value;
            }
        }

        /// <summary>
        /// Stored as text, not a number, so any reader must parse it. Its default is the string 10.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string DriverIPHostOctet
        {
            get
            {
                return ((string)(this["DriverIPHostOctet"]));
            }
            set
            {
                this["DriverIPHostOctet"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ComPort
        {
            get
            {
                return ((string)(this["ComPort"]));
            }
            set
            {
                this["ComPort"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WorkingFolder
        {
            get
            {
                return ((string)(this["WorkingFolder"]));
            }
            set
            {
                this["WorkingFolder"] = value;
            }
        }

        /// <summary>
        /// The only setting that is not a string. The getter's cast to int throws if the stored
        /// value is anything else. Its default is 1.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int CurrentMode
        {
            get
            {
                return ((int)(this["CurrentMode"]));
            }
            set
            {
                this["CurrentMode"] = value;
            }
        }

        /// <summary>
        /// There is no setter and the value is not saved. It comes from the config file or this
        /// default, and it can change in memory only through the indexer, as the test harness does.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10.0.0.254")]
        public string DefaultBootloaderIP
        {
            get
            {
                return ((string)(this["DefaultBootloaderIP"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("192.168.0.254")]
        public string CanonicalDefaultIP
        {
            get
            {
                return ((string)(this["CanonicalDefaultIP"]));
            }
        }
    }
}
