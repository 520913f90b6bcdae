using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Torlalor Inline7 Explorer")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Dorvodor Technologies")]
[assembly: AssemblyProduct("Torlalor Inline7 Explorer")]
[assembly: AssemblyCopyright("Copyright © Dorvodor Technologies 2005-2022.")]
[assembly: AssemblyTrademark("All Rights Reserved.")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("2.8.0.7")]
[assembly: AssemblyFileVersion("2.8.0.7")]
