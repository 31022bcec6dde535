using System.Reflection;
using System.Runtime.InteropServices;

// The add-in's identity. The version is written into each tagged document (AMP@pluginVersion)
// and into each compiled template (uiVersion).
[assembly: AssemblyTitle("AMP")]
[assembly: AssemblyDescription("Word add-in that marks up clinical report templates with AMP elements")]
[assembly: AssemblyProduct("AMP")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: AssemblyFileVersion("2.0.0.0")]

// The tests start the add-in and press the ribbon's buttons (the designer's controls are internal).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AMP.Tests")]
