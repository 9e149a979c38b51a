/*
 * Compiles user source through Processor.CompileTo into a delegate that maps a list of float
 * arrays to one float array, the shape the list-based tile templates generate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Utility.Systems;
using System.CodeDom.Compiler;
using System.Reflection;

namespace RasterOperationsLib
{
  public static class TileProcessor
  {
    public delegate float[] ProcessTiles(List<float[]> tiles);

    public static ProcessTiles Compile(Language lang, string code, out CompilerErrorCollection errors)
    {
      var processTiles = CompileCode1DTilesNew(lang, code, out errors);
      // A null delegate also comes back when no errors are reported but the method lookup fails.
      if (errors.Count > 0)
        return null;
      return processTiles;
    }


    private static ProcessTiles CompileCode1DTilesNew(Language lang, string code, out CompilerErrorCollection errors)
    {
      Type myType = null;
      MethodInfo info = null;
      bool success = Processor.CompileTo(lang, code, ref myType, ref info, out errors);
      if (success == false)
        return null;

      return (ProcessTiles)Delegate.CreateDelegate(typeof(ProcessTiles), info);
    }

    /// <summary>
    /// Each thread gets its own array of size elements, created on that thread's first Value read.
    /// </summary>
    private static ThreadLocal<T[]> GetThreadlocal<T>(int size) => new ThreadLocal<T[]>(() => new T[size]);
  }
}
