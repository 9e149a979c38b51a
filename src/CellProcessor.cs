/*
 * Compiles source through Processor.CompileTo and binds the found method to a two-float-to-float
 * delegate, returning null if compiling or the method lookup fails.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Utility.Systems;

namespace RasterOperationsLib
{
  public class CellProcessor
  {
    public delegate float ProcessCell(float cell1, float cell2);

    private static ProcessCell CompileCodeCellByCellNew(Language lang, string code, out CompilerErrorCollection errors)
    {
      Type myType = null;
      MethodInfo info = null;
      bool success = Processor.CompileTo(lang, code, ref myType, ref info, out errors);
      if (success == false)
        return null;

      // CreateDelegate throws if the found method's signature does not fit ProcessCell.
      return (ProcessCell)Delegate.CreateDelegate(typeof(ProcessCell), info);
    }
  }
}
