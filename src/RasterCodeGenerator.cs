/*
 * Builds starter source text for user-written raster arithmetic, in C# or VB, split into a fixed
 * prefix, an editable body and a fixed postfix. The tile templates' prefix declares ProcessTile in
 * class Processor under namespace RasterCode, opens a loop over cell indexes and loads each input
 * cell into a named variable. The body sets result, and the postfix stores it and closes every
 * open block. Only the three parts joined in that order form complete source. The method and class
 * names have to match what Processor.CompileTo looks up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utility.Extensions;
using Utility.Systems;

namespace RasterOperationsLib
{
  public static class RasterCodeGenerator
  {
    /// <summary>
    /// These names feed the generated C# multi-raster header and the lookup in Processor.CompileTo.
    /// QualifiedClassName is computed once when the type initializes, so assigning Namespace or
    /// ClassName later leaves it unchanged. The VB and two-tile templates spell the names as
    /// literal text, so they match the lookup only while the defaults stand.
    /// </summary>
    public static string Namespace = "RasterCode";
    public static string ClassName = "Processor";
    public static string FunctionName = "ProcessTile";
    public static string QualifiedClassName = Namespace + "." + ClassName;

    /// <summary>
    /// Dispatches on language, and any value other than CSharp or VB throws NotSupportedException.
    /// Each description becomes one numbered cell variable, starting with r1, and is quoted in the
    /// body's header comment. An empty list makes the trimming step inside either template throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static void GenerateMultiRasterCode(Language language, IList<string> tileSourceDescriptions, out string prefixCode, out string userCode, out string postfixCode)
    {
      if (language == Language.CSharp)
        SampleCodeTilesMultiRasterCSharp(tileSourceDescriptions, out prefixCode, out userCode, out postfixCode);
      else if (language == Language.VB)
        SampleCodeTilesMultiRasterVB(tileSourceDescriptions, out prefixCode, out userCode, out postfixCode);
      else
        throw new NotSupportedException();
    }

    /// <summary>
    /// Two-input C# template: the generated method rejects null tiles or tiles of different length,
    /// then walks both arrays in step and writes result for each index. The sample body yields
    /// NoData when either cell is NoData and the product otherwise, for example c1 = 2 and c2 = 3
    /// give 6. fn1 and fn2 appear only in the header comment.
    /// </summary>
    private static void SampleCodeTilesSimpleCSharp(string fn1, string fn2, out string prefix, out string userCode, out string postfix)
    {
      string newLine = Environment.NewLine;
      prefix = "using System;" + newLine
             + "namespace RasterCode" + newLine
             + "{" + newLine
             + "  public static class Processor" + newLine
             + "  {" + newLine
             + "    public static float[] ProcessTile(float[] tile1, float[] tile2)" + newLine
             + "    {" + newLine
             + "      const float NoData = -9999.0f;" + newLine
             + "      if(tile1 == null || tile2 == null || tile1.Length != tile2.Length)" + newLine
             + "        throw new ArgumentException(\"Tile1 should be the same dimensions as Tile2.\");" + newLine + newLine
             + "        int length = tile1.Length;" + newLine
             + "        float[] returnArray = new float[length];" + newLine
             + "        for(int i = 0; i < length; i++)" + newLine
             + "        {" + newLine
             + "          float c1 = tile1[i];" + newLine
             + "          float c2 = tile2[i];" + newLine
             + "          float result;" + newLine;

      userCode = "/********************************************************************" + newLine
               + " * 'c1' is the cell value from '" + fn1 + "'" + newLine
               + " * 'c2' is the cell value from '" + fn2 + "'" + newLine
               + " * 'result' is the desired output value." + newLine
               + " *                      TODO: Write your code below!" + newLine
               + " ********************************************************************/" + newLine + newLine
               + "if(c1 == NoData || c2 == NoData)" + newLine
               + "  result = NoData;" + newLine
               + "else" + newLine
               + "  result = c1 * c2; " + newLine;

      postfix = "        returnArray[i] = result;" + newLine
              + "      }" + newLine
              + "      return returnArray;" + newLine
              + "    } // End function" + newLine
              + "  } // End class" + newLine
              + "} // End namespace";
    }

    /// <summary>
    /// VB counterpart of the two-input template. Because result starts as NoData, a body that never
    /// assigns it still leaves NoData in the output cell. Dim returnArray(length - 1) declares an
    /// upper bound, giving length elements.
    /// </summary>
    private static void SampleCodeTilesSimpleVB(string fn1, string fn2, out string prefix, out string code, out string postfix)
    {
      string newLine = Environment.NewLine;
      prefix = "Imports System" + newLine + newLine
             + "Namespace RasterCode" + newLine
             + "  Public Class Processor" + newLine
             + "    Public Shared Function ProcessTile(tile1 as Single(), tile2 as Single()) as Single()" + newLine
             + "      Const NoData as Single = -9999.0" + newLine
             + "      If tile1 is Nothing OrElse tile2 is Nothing OrElse tile1.Length <> tile2.Length Then" + newLine
             + "        Throw new ArgumentException(\"Tile1 should be the same dimensions as Tile2.\")" + newLine
             + "      End If" + newLine
             + "        Dim length as Integer = tile1.Length" + newLine
             + "        Dim returnArray(length - 1) as Single" + newLine
             + "        For i as Integer = 0 to length - 1" + newLine
             + "          Dim c1 as Single = tile1(i)" + newLine
             + "          Dim c2 as Single = tile2(i)" + newLine
             + "          Dim result as Single = NoData" + newLine;

      code = "' ---------------------------------------------------------------------" + newLine
          + " ' \"c1\" is the cell value from \"" + fn1 + "\"" + newLine
          + " ' \"c2\" is the cell value from \"" + fn2 + "\"" + newLine
          + " ' \"result\" is the desired output value." + newLine
          + " '                      TODO: Write your code below!" + newLine
          + " ' ---------------------------------------------------------------------" + newLine + newLine
          + "If c1 = NoData OrElse c2 = NoData Then" + newLine
          + "  result = NoData" + newLine
          + "Else" + newLine
          + "  result = c1 * c2" + newLine
          + "End If" + newLine;

      postfix = "        returnArray(i) = result" + newLine
          + "      Next" + newLine
          + "      return returnArray" + newLine
          + "    End Function" + newLine
          + "  End Class" + newLine
          + "End Namespace";
    }

    /// <summary>
    /// C# template for any number of tiles passed as one list. List index k is read into r(k+1), so
    /// the number of variables comes from the descriptions and not from the runtime list. At run
    /// time, a list shorter than the descriptions makes the generated indexing throw, and an empty
    /// list makes First throw.
    /// </summary>
    private static void SampleCodeTilesMultiRasterCSharp(IList<string> tileSourceDescriptions, out string prefix, out string code, out string postfix)
    {
      string NewLine = Environment.NewLine;
      // Every tile is null-checked, but lengths are not compared, so every tile is assumed to be
      // as long as the first.
      prefix = "using System;" + NewLine
             + "using System.Linq;" + NewLine
             + "using System.Collections.Generic;" + NewLine + NewLine
             + "namespace " + RasterCodeGenerator.Namespace + NewLine
             + "{" + NewLine
             + "  public static class " + RasterCodeGenerator.ClassName + NewLine
             + "  {" + NewLine
             + "    public static float[] " + RasterCodeGenerator.FunctionName + "(List<float[]> inputTiles)" + NewLine
             + "    {" + NewLine
             + "      const float NoData = -9999.0f;" + NewLine
             + "      for(int i = 0; i < inputTiles.Count; i++)" + NewLine
             + "      {" + NewLine
             + "        if(inputTiles[i] == null)" + NewLine
             + "          throw new ArgumentException(\"Null Tile.\");" + NewLine
             + "      }" + NewLine
             + "      int length = inputTiles.First().Length;" + NewLine
             + "      float[] returnArray = new float[length];" + NewLine
             + "      for(int i = 0; i < length; i++)" + NewLine
             + "      {" + NewLine;

      // For two descriptions this emits 'float r1 = inputTiles[0][i];' and 'float r2 =
      // inputTiles[1][i];', both inside the per-cell loop.
      for(int i = 0; i < tileSourceDescriptions.Count; i++)
      {
        prefix += "        float r" + (i+1).ToString() + " = inputTiles[" + i.ToString() + "][i];" + NewLine;
      }
      prefix += "        float result;" + NewLine;

      code = "/********************************************************************" + NewLine;
      for (int i = 0; i < tileSourceDescriptions.Count; i++)
      {
        code += " * 'r" + (i + 1).ToString() + "' is the cell value from '" + tileSourceDescriptions[i] + "'" + NewLine;
      }
      code += " * 'result' is the desired output value." + NewLine
           +  " *                      TODO: Write your code below!" + NewLine
           +  " ********************************************************************/" + NewLine + NewLine;

    code += "if";
      // For two tiles SmartRepeat gives 'r1 == NoData || r2 == NoData || '. Cutting three
      // characters drops the final '|| ' and keeps the space before it. The trimmed text then goes
      // through InParentheses and is appended directly after 'if'.
      string anyIsNoData = SmartRepeat("r", " == NoData || ", tileSourceDescriptions.Count);
      anyIsNoData = anyIsNoData.Substring(0, anyIsNoData.Length - 3).InParentheses();
      code += anyIsNoData + NewLine
           +  "  result = NoData;" + NewLine 
           +  "else" + NewLine 
           +  "  result = ";
      // For three tiles, 'r1 * r2 * r3 * ' minus its last three characters is 'r1 * r2 * r3', and
      // ';' ends the statement. Nothing follows it, so the body ends without a newline.
      string multiplyAll = SmartRepeat("r", " * ", tileSourceDescriptions.Count);
      multiplyAll = multiplyAll.Substring(0, multiplyAll.Length - 3) + ";";
      code += multiplyAll;
      
      postfix = "        returnArray[i] = result;" + NewLine
              + "      }" + NewLine
              + "      return returnArray;" + NewLine
              + "    } // End function" + NewLine
              + "  } // End class" + NewLine
              + "} // End namespace";
    }

    /// <summary>
    /// VB template for a list of tiles. The generated code checks every tile against the first
    /// tile's length and throws ArgumentException on a mismatch or on Nothing. Names are literal
    /// text rather than the class fields, and result starts as NoData.
    /// </summary>
    private static void SampleCodeTilesMultiRasterVB(IList<string> tileSourceDescriptions, out string prefix, out string code, out string postfix)
    {
      string NewLine = Environment.NewLine;
      prefix = "Imports System" + NewLine
             + "Imports System.Linq" + NewLine
             + "Imports System.Collections.Generic" + NewLine + NewLine
             + "Namespace RasterCode" + NewLine
             + "  Public Class Processor" + NewLine
             + "    Public Shared Function ProcessTile(inputTiles As List(of Single())) As Single()" + NewLine
             + "      Const NoData As Single = -9999.0" + NewLine
             + "      Dim length As Integer = inputTiles.First().Length" + NewLine
             + "      For Each tile As Single() In inputTiles" + NewLine
             + "        If tile Is Nothing OrElse tile.Length <> length Then Throw New ArgumentException(\"Tile has invalid dimensions.\")" + NewLine
             + "      Next" + NewLine + NewLine
             + "      Dim returnArray(length - 1) as Single" + NewLine
             + "      For i as Integer = 0 to length - 1" + NewLine;

      // Uses the same numbering as the C# template: list index i is read into r(i+1), with VB
      // parentheses for both the list index and the array index.
      for (int i = 0; i < tileSourceDescriptions.Count; i++)
      {
        prefix += "        Dim r" + (i + 1).ToString() + " As Single = inputTiles(" + i.ToString() + ")(i)" + NewLine;
      }
      prefix += "        Dim result As Single = NoData" + NewLine;

      code = "' ---------------------------------------------------------------------" + NewLine;
      for (int i = 0; i < tileSourceDescriptions.Count; i++)
      {
        code += " ' 'r" + (i + 1).ToString() + "' is the cell value from '" + tileSourceDescriptions[i] + "'" + NewLine;
      }
      code += " ' \"result\" is the desired output value." + NewLine
           +  " '                      TODO: Write your code below!" + NewLine
           +  " ' ---------------------------------------------------------------------" + NewLine + NewLine;

      code += "If ";
      // Two tiles give 'r1 = NoData OrElse r2 = NoData OrElse '. Dropping seven characters removes
      // 'OrElse ' and keeps the space before it, so the line reads 'If r1 = NoData OrElse r2 =
      // NoData  Then' with two spaces, which VB accepts.
      string anyIsNoData = SmartRepeat("r", " = NoData OrElse ", tileSourceDescriptions.Count);
      anyIsNoData = anyIsNoData.Substring(0, anyIsNoData.Length - 7) + " Then";
      code += anyIsNoData + NewLine
           +  "  result = NoData" + NewLine
           +  "Else" + NewLine
           +  "  result = ";
      string multiplyAll = SmartRepeat("r", " * ", tileSourceDescriptions.Count);
      // Unlike C#, no terminator is added here. The newline and End If close the If block opened
      // above.
      multiplyAll = multiplyAll.Substring(0, multiplyAll.Length - 3);
      code += multiplyAll + NewLine +  "End If" + NewLine;

      postfix = "        returnArray(i) = result" + NewLine
                +  "      Next" + NewLine + NewLine
                +  "      return returnArray" + NewLine
                +  "    End Function" + NewLine
                +  "  End Class" + NewLine
                +  "End Namespace";

    }

    /// <summary>
    /// Concatenates beforeNum, a counter starting at 1, and afterNum count times, so
    /// SmartRepeat("r", " * ", 3) gives "r1 * r2 * r3 * ". Callers must strip the trailing
    /// separator themselves. A count of zero or less returns an empty string.
    /// </summary>
    private static string SmartRepeat(string beforeNum, string afterNum, int count)
    {
      string returnString = "";
      for (int i = 0; i < count; i++)
      {
        returnString += beforeNum + (i + 1).ToString() + afterNum;
      }

      return returnString;
    }

    /// <summary>
    /// Per-cell C# template whose method takes two floats and returns one, the same shape as
    /// CellProcessor.ProcessCell, so the body returns a value instead of assigning result. The
    /// postfix only closes the method, class and namespace, so a body path that returns nothing
    /// fails to compile.
    /// </summary>
    private static void SampleCodeCellByCell(out string prefix, out string code, out string postfix)
    {
      string newLine = Environment.NewLine;
      prefix = "using System;" + newLine
             + "namespace RasterCode" + newLine
             + "{" + newLine
             + "  public static class Processor" + newLine
             + "  {" + newLine
             + "    public static float ProcessTile(float c1, float c2)" + newLine
             + "    {" + newLine
             + "      const float NoData = -9999.0f;" + newLine;

      postfix = "    }" + newLine
              + "  }" + newLine
              + "}";

      code = "// Sample code formatting..." + newLine
           + "  if(c1 == NoData || c2 == NoData)" + newLine
           + "    return NoData;" + newLine
           + "  else" + newLine
           + "    return c1 * c2; " + newLine;
    }
  }
}
