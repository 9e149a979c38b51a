/*
 * Compiles source text with CompilerAssist and, only when no errors are reported, looks up the
 * generated method by RasterCodeGenerator's class and function names, returning both through ref
 * parameters.
 */
using System;
using System.CodeDom.Compiler;
using System.Reflection;
using Utility.Systems;

namespace RasterOperationsLib
{
  static class Processor
  {
    public static bool CompileTo(Language lang, string code, ref Type myType, ref MethodInfo info, out CompilerErrorCollection errors)
    {
      Assembly assembly = null;
      errors = null;
      CompilerAssist.TryCompile(code, lang, ref errors, ref assembly);
      if (errors.Count > 0)
        return false;

      return CompilerAssist.TryFindMethod(assembly, RasterCodeGenerator.QualifiedClassName, RasterCodeGenerator.FunctionName,
        ref myType, ref info);
    }
  }
}
