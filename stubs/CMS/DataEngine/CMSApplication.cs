// Part of the stand-in for the CMS host (stubs/): the host's start and the base of its modules.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CMS.DataEngine
{
    public static class CMSApplication
    {
        private static readonly object sync = new object();
        private static bool initialized;


        /// <summary>
        /// Once per process: reads the data file (the CMSDataFile setting, else the environment
        /// variable), makes the object types' classes, then runs OnInit of every registered module.
        /// </summary>
        public static void Init()
        {
            lock (sync)
            {
                if (initialized)
                {
                    return;
                }
                initialized = true;

                string file = ConfigurationManager.AppSettings["CMSDataFile"] ?? Environment.GetEnvironmentVariable("CMSDataFile");

                List<Assembly> assemblies = ApplicationAssemblies();
                DataStore.Start(string.IsNullOrEmpty(file) ? null : file, assemblies.SelectMany(a => a.GetCustomAttributes<RegisterObjectTypeAttribute>()));
                foreach (RegisterModuleAttribute registration in assemblies.SelectMany(a => a.GetCustomAttributes<RegisterModuleAttribute>()))
                {
                    ((Module)Activator.CreateInstance(registration.Type)).Init();
                }
            }
        }


        /// <summary>
        /// The assemblies of the application's bin folder that refer to the host's API, and the API's own.
        /// </summary>
        private static List<Assembly> ApplicationAssemblies()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            string bin = Path.Combine(domain.BaseDirectory, domain.RelativeSearchPath ?? string.Empty);
            Assembly host = typeof(CMSApplication).Assembly;
            var assemblies = new List<Assembly> { host };
            foreach (string file in Directory.GetFiles(bin, "*.dll"))
            {
                try
                {
                    Assembly assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                    if (assembly.GetReferencedAssemblies().Any(a => a.Name == host.GetName().Name))
                    {
                        assemblies.Add(assembly);
                    }
                }
                catch (Exception e) when (e is BadImageFormatException || e is FileLoadException)
                {
                }
            }
            return assemblies;
        }
    }


    /// <summary>
    /// A module of the host; CMSApplication.Init creates it and calls OnInit.
    /// </summary>
    public abstract class Module
    {
        protected Module(string moduleName, bool isInstallable)
        {
        }


        protected virtual void OnInit()
        {
        }


        internal void Init()
        {
            OnInit();
        }
    }
}
