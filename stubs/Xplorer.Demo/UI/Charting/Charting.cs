// Stands in for the host framework (Xplorer.Demo), which is not available here. The chart is a
// renderer and is not rebuilt: ChartViewModel only keeps the points and levels it would draw.
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SkiaSharp;
using Xplorer.Demo.Core.Contracts;

namespace Xplorer.Demo.UI.Charting;

/// <summary>
/// A product's chart series: names, colours per slave address, and the tagged data stream.
/// </summary>
public interface IChartConfiguration
{
    Dictionary<string, SKColor> SeriesColors { get; }
    string[] SlaveAddress { get; }
    string ProductName { get; }
    string SeriesName { get; }
    IObservable<(string ProductName, string SlaveAddress, ushort Data)> GetDataStream();
}

public class ChartViewModel : ObservableRecipient, IRecipient<ThresholdChangedMessage>
{
    public ChartViewModel(IEnumerable<IChartConfiguration> configurations)
    {
        foreach (var configuration in configurations)
        {
            configuration.GetDataStream().Subscribe(sample =>
            {
                lock (Points)
                {
                    if (!Points.TryGetValue(sample.SlaveAddress, out var series))
                        Points[sample.SlaveAddress] = series = new List<ushort>();
                    series.Add(sample.Data);
                }
            });
        }
        IsActive = true;
    }

    /// <summary>
    /// The points of each series, keyed by slave address.
    /// </summary>
    public Dictionary<string, List<ushort>> Points { get; } = new();

    public ushort LowLevel { get; private set; }

    public ushort HighLevel { get; private set; }

    public void ClearAllChartData()
    {
        lock (Points)
        {
            Points.Clear();
        }
    }

    public void Receive(ThresholdChangedMessage message)
    {
        LowLevel = message.Low;
        HighLevel = message.High;
    }
}
