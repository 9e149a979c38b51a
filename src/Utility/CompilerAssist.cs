using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using Microsoft.CodeAnalysis.Text;
using Microsoft.CodeAnalysis.VisualBasic;

namespace Utility.Systems
{
  /// <summary>
  /// Compiles source text in memory with Roslyn and looks up methods in the built assembly.
  /// </summary>
  public static class CompilerAssist
  {
    /// <summary>
    /// The running framework's own assemblies (System, System.Linq, System.Collections, the VB
    /// runtime and the rest), read once and referenced by every compilation.
    /// </summary>
    private static readonly Lazy<MetadataReference[]> FrameworkReferences = new Lazy<MetadataReference[]>(() =>
    {
      string frameworkDirectory = Path.GetDirectoryName(typeof(object).Assembly.Location);
      return ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
        .Where(path => Path.GetDirectoryName(path) == frameworkDirectory)
        .Select(path => MetadataReference.CreateFromFile(path))
        .ToArray();
    });

    /// <summary>
    /// Builds code as a library in memory. errors is always set, holding one entry (1-based line
    /// and column, diagnostic id, message) for each compiler error; warnings are left out. On
    /// success assembly is the loaded result.
    /// </summary>
    public static bool TryCompile(string code, Language lang, ref CompilerErrorCollection errors, ref Assembly assembly)
    {
      string assemblyName = "RasterCode_" + Guid.NewGuid().ToString("N");
      Compilation compilation = lang == Language.VB
        ? VisualBasicCompilation.Create(assemblyName, new[] { VisualBasicSyntaxTree.ParseText(code) },
            FrameworkReferences.Value, new VisualBasicCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
        : CSharpCompilation.Create(assemblyName, new[] { CSharpSyntaxTree.ParseText(code) },
            FrameworkReferences.Value, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

      using (var stream = new MemoryStream())
      {
        EmitResult result = compilation.Emit(stream);
        errors = new CompilerErrorCollection();
        foreach (Diagnostic diagnostic in result.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error))
        {
          LinePosition start = diagnostic.Location.GetLineSpan().StartLinePosition;
          errors.Add(new CompilerError(string.Empty, start.Line + 1, start.Character + 1, diagnostic.Id, diagnostic.GetMessage()));
        }
        if (!result.Success)
          return false;

        assembly = Assembly.Load(stream.ToArray());
        return true;
      }
    }

    /// <summary>
    /// Finds the public type qualifiedClassName in assembly and its public method functionName;
    /// false when either is missing.
    /// </summary>
    public static bool TryFindMethod(Assembly assembly, string qualifiedClassName, string functionName, ref Type myType, ref MethodInfo info)
    {
      myType = assembly.GetType(qualifiedClassName);
      info = myType?.GetMethod(functionName);
      return info != null;
    }
  }
}
