namespace Utility.Systems
{
  /// <summary>
  /// The languages that raster code is generated and compiled in.
  /// </summary>
  public enum Language
  {
    CSharp,
    VB
  }
}
