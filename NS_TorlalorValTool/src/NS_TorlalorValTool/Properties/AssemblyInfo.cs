using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("NS_TorlalorValTool")]
[assembly: AssemblyDescription("Validation tool over the RP1210 API")]
[assembly: AssemblyCompany("Torlalor")]
[assembly: AssemblyProduct("Validation Tool")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
