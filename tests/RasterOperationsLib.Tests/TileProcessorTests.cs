/*
 * Checks the generated three-raster template end to end: the text of its user code, compiling it
 * with TileProcessor.Compile in C# and VB, and running the returned delegate on small tiles.
 * CompileTemplate joins generation and compilation and can put a formula in place of the generated
 * user code, so the error tests exercise the real prefix and postfix.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using RasterOperationsLib;
using Utility.Systems;
using Xunit;

namespace RasterOperationsLib.Tests
{
  public class TileProcessorTests
  {
    /// <summary>
    /// The tests expect a cell holding this value in any tile to come out as NoData rather than as
    /// a product.
    /// </summary>
    private const float NoData = -9999.0f;
    private static readonly string[] Descriptions = { "elevation.tif", "slope.tif", "mask.tif" };

    /// <summary>
    /// Compiles the generated template with formula in place of its user code.
    /// </summary>
    private static TileProcessor.ProcessTiles CompileTemplate(Language lang, out CompilerErrorCollection errors, string formula = null)
    {
      RasterCodeGenerator.GenerateMultiRasterCode(lang, Descriptions, out string prefix, out string userCode, out string postfix);
      return TileProcessor.Compile(lang, prefix + (formula ?? userCode) + postfix, out errors);
    }

    [Theory]
    [InlineData(Language.CSharp)]
    [InlineData(Language.VB)]
    public void UserCodeNamesEachRasterAndMultipliesAll(Language lang)
    {
      RasterCodeGenerator.GenerateMultiRasterCode(lang, Descriptions, out _, out string userCode, out _);

      Assert.Contains("'r3' is the cell value from 'mask.tif'", userCode);
      Assert.Contains("result = r1 * r2 * r3", userCode);
    }

    [Theory]
    [InlineData(Language.CSharp)]
    [InlineData(Language.VB)]
    public void CompiledTemplateMultipliesTilesAndKeepsNoData(Language lang)
    {
      TileProcessor.ProcessTiles process = CompileTemplate(lang, out CompilerErrorCollection errors);

      Assert.Empty(errors);
      float[] output = process(new List<float[]> { new[] { 1f, 2f, 3f }, new[] { 2f, NoData, 4f }, new[] { 3f, 5f, 0.5f } });
      // Traced: cell 0 is 1*2*3 = 6 and cell 2 is 3*4*0.5 = 6, while cell 1 stays NoData instead
      // of 2*-9999*5.
      Assert.Equal(new[] { 6f, NoData, 6f }, output);
    }

    [Fact]
    public void CompileReturnsNullAndListsErrors()
    {
      RasterCodeGenerator.GenerateMultiRasterCode(Language.CSharp, Descriptions, out string prefix, out _, out _);

      Assert.Null(CompileTemplate(Language.CSharp, out CompilerErrorCollection errors, "result = r1 * ;"));
      Assert.Single(errors);
      CompilerError error = errors[0];
      // The formula begins right after the prefix's last newline, so its 1-based line equals the
      // prefix's line count.
      Assert.Equal(prefix.Split('\n').Length, error.Line);
      Assert.Equal("CS1525", error.ErrorNumber);

      // This source builds without errors but lacks the template's entry point, so the test
      // expects null with an empty errors collection.
      Assert.Null(TileProcessor.Compile(Language.CSharp, "namespace RasterCode { public static class Other { } }", out errors));
      Assert.Empty(errors);
    }

    [Theory]
    [InlineData(Language.CSharp)]
    [InlineData(Language.VB)]
    public void TemplateRejectsNullLastTile(Language lang)
    {
      TileProcessor.ProcessTiles process = CompileTemplate(lang, out _);

      Assert.Throws<ArgumentException>(() => process(new List<float[]> { new[] { 1f }, new[] { 2f }, null }));
    }

    [Fact]
    public void VBTemplateRejectsTilesOfOtherLengths()
    {
      TileProcessor.ProcessTiles process = CompileTemplate(Language.VB, out _);

      // The last tile has one cell while the first two have two.
      Assert.Throws<ArgumentException>(() => process(new List<float[]> { new[] { 1f, 2f }, new[] { 2f, 3f }, new[] { 3f } }));
    }
  }
}
