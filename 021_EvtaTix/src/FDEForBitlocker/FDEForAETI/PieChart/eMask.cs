namespace System.Drawing.PieChart
{
  /// <summary>
  /// NoEdge is 0, so it is the value of an unset field of this type.
  /// </summary>
  public enum EdgeColorType
  {
    NoEdge,
    SystemColor,
    SurfaceColor,
    DarkerThanSurface,
    DarkerDarkerThanSurface,
    LighterThanSurface,
    LighterLighterThanSurface,
    Contrast,
    EnhancedContrast,
    FullContrast
  }

  public enum ShadowStyle
  {
    NoShadow,

    /// <summary>
    /// Surface and Edges are drawn using same ColorDepth
    /// </summary>
    UniformShadow,

    /// <summary>
    /// Edges are drawn using darker ColorDepth than Surface
    /// </summary>
    GradualShadow
  }
}
