using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using RasterOperationsLib;
using Utility.Systems;

namespace Example
{
  /// <summary>
  /// Generates the formula template for two rasters, compiles it and runs it on two small tiles.
  /// The language is the optional first argument, CSharp (the default) or VB.
  /// </summary>
  public static class Program
  {
    public static int Main(string[] args)
    {
      Language language = args.Length > 0 ? Enum.Parse<Language>(args[0]) : Language.CSharp;
      RasterCodeGenerator.GenerateMultiRasterCode(language, new[] { "elevation", "rainfall" },
        out string prefix, out string userCode, out string postfix);
      Console.WriteLine(userCode);

      TileProcessor.ProcessTiles process = TileProcessor.Compile(language, prefix + userCode + postfix, out CompilerErrorCollection errors);
      foreach (CompilerError error in errors)
        Console.WriteLine("Line " + error.Line + ", column " + error.Column + ", " + error.ErrorNumber + ": " + error.ErrorText);
      if (process == null)
        return 1;

      float[] output = process(new List<float[]> { new[] { 1f, 2f, 3f }, new[] { 4f, -9999f, 0.5f } });
      Console.WriteLine();
      Console.WriteLine("Output tile: " + string.Join(", ", output));
      return 0;
    }
  }
}
