/*
 * Loads the "social" section from the module's EPiServerSocial.config once, through the virtual
 * path provider, and exposes its providers, restricted types, workflow and settings. Instance uses
 * double-checked locking on a shared lock object, so concurrent first calls load the file only
 * once. When the virtual file is not a VirtualFileEx with a local path, its content is first
 * copied to a temporary file, because the mapped configuration API reads from a file path. That
 * copy is deleted after the section is read.
 */
using System.Configuration;
using System.IO;
using System.Web.Hosting;
using EPiServer.Shell;
using EPiServer.Web.Hosting;

namespace EPiServer.Social.Configuration
{
    /// <summary>
    /// Provides entry points for the configuration
    /// </summary>
    public class SocialSection : ConfigurationSection
    {
        #region Settings

        protected static object lockMe = new object();
        protected static SocialSection settings = null;

        public static SocialSection Instance
        {
            get
            {
                // The outer check skips the lock once settings is set. The inner check stops a
                // thread that waited on the lock from loading the file a second time.
                if (settings == null)
                {
                    lock (lockMe)
                    {
                        if (settings == null)
                        {
                            // The file is resolved relative to this module's resource path, so it
                            // must sit in the module folder.
                            VirtualFile file = HostingEnvironment.VirtualPathProvider.GetFile(Paths.ToResource(typeof(SocialSection), "EPiServerSocial.config"));
                            if (file == null)
                            {
                                throw new System.InvalidOperationException("EPiServerSocial.config is missing");
                            }

                            string tempFilePath;
                            // A VirtualFileEx exposes its local path on disk, so the file can be
                            // read in place without copying.
                            if (file is VirtualFileEx)
                            {
                                tempFilePath = ((VirtualFileEx)file).LocalPath;
                            }
                            else
                            {
                                // A new temporary file is created on each load and removed once
                                // the section is read.
                                tempFilePath = Path.GetTempFileName();
                                using (FileStream tempFileStream = File.Open(tempFilePath, FileMode.OpenOrCreate))
                                {
                                    using (Stream stream = file.Open())
                                    {
                                        byte[] buffer = new byte[1024];
                                        int numRead;
                                        // Copies the file in 1 KB chunks until Read returns 0.
                                        // Writing only numRead bytes keeps a final partial chunk
                                        // from adding leftover buffer bytes.
                                        while (0 < (numRead = stream.Read(buffer, 0, buffer.Length)))
                                        {
                                            tempFileStream.Write(buffer, 0, numRead);
                                        }
                                    }
                                }
                            }

                            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap { ExeConfigFilename = tempFilePath };
                            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                            // The as cast leaves settings null when the file has no matching
                            // section, so the next call to Instance tries the load again.
                            settings = config.GetSection("social") as SocialSection;
                            // Only the temporary copy is deleted, and a VirtualFileEx local path
                            // is left untouched.
                            if (!(file is VirtualFileEx))
                            {
                                File.Delete(tempFilePath);
                            }
                        }
                    }
                }

                return settings;
            }
        }

        #endregion



        [ConfigurationProperty("providers", IsDefaultCollection = true, IsRequired = false)]
        public ProviderCollection Providers
        {
            get { return (ProviderCollection)this["providers"]; }
            set { this["providers"] = value; }
        }

        [ConfigurationProperty("restrictedTypes", IsDefaultCollection = true, IsRequired = false)]
        public RestrictedTypeCollection RestrictedTypes
        {
            get { return (RestrictedTypeCollection)this["restrictedTypes"]; }
            set { this["restrictedTypes"] = value; }
        }

        [ConfigurationProperty("workflow", IsRequired = false)]
        public WorkflowElement Workflow
        {
            get { return (WorkflowElement)this["workflow"]; }
            set { this["workflow"] = value; }
        }

        [ConfigurationProperty("settings", IsRequired = false)]
        public SettingsElement Settings
        {
            get { return (SettingsElement)this["settings"]; }
            set { this["settings"] = value; }
        }
    }
}
