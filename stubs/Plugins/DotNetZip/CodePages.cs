// Stands in for the code pages that the engine's runtime ships and DotNetZip needs (IBM437 entry names).
using System.Runtime.CompilerServices;
using System.Text;

internal static class DotNetZipCodePages
{
#pragma warning disable CA2255
	[ModuleInitializer]
	internal static void Register()
	{
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
	}
#pragma warning restore CA2255
}
