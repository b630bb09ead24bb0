namespace Prilatix.NorvoLix.GUI.Base
{
  /// <summary>
  /// Defines the purpose of a chart.
  /// </summary>
  public enum DefaultChartAssignment
  {
    /// <summary>
    /// No special assignment.
    /// </summary>
    None,

    /// <summary>
    /// Condenser chart.
    /// </summary>
    Condenser,

    /// <summary>
    /// EEV chart.
    /// </summary>
    EEV,

    /// <summary>
    /// Efficiency chart.
    /// </summary>
    Efficiency,

    /// <summary>
    /// Flow chart.
    /// </summary>
    Flow,

    /// <summary>
    /// Input voltage chart.
    /// </summary>
    InputVoltage,

    /// <summary>
    /// Chart with only live data, no datasets.
    /// </summary>
    Live,

    /// <summary>
    /// The very last element of existing chart types.
    /// </summary>
    Max,

    /// <summary>
    /// Motor current chart.
    /// </summary>
    MotorCurrent,

    /// <summary>
    /// Precision chart.
    /// </summary>
    Precision,

    /// <summary>
    /// Speed chart.
    /// </summary>
    Speed,

    /// <summary>
    /// Superheat chart.
    /// </summary>
    Superheat,

    /// <summary>
    /// Temperature chart.
    /// </summary>
    Temperature,

    /// <summary>
    /// Utilization chart.
    /// </summary>
    Utilization
  }
}
