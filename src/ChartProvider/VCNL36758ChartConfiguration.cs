/*
 * Describes the chart for the sensor at slave address 0x60: one yellow series, the product name
 * and the series label. GetDataStream tags each value from the service's Sensor0x60PsStream with
 * the product name and that address.
 */
using Microsoft.Extensions.DependencyInjection;
using SkiaSharp;
using System.Reactive.Linq;
using System.Collections.Generic;
using Xplorer.Demo.Core.Services;
using Xplorer.Demo.UI.Charting;

namespace VCNL36758.ChartProvider
{
    /// <summary>
    /// VCNL36758芯片特定的图表配置实现
    /// </summary>
    public class VCNL36758ChartConfiguration : IChartConfiguration
    {
        private readonly SensorControlService _sensorControlService;
        
        public VCNL36758ChartConfiguration(SensorControlService sensorControlService)
        {
            _sensorControlService = sensorControlService;
        }

        /// <summary>
        /// A new dictionary is built on every read, so a caller's changes to it never reach later
        /// reads.
        /// </summary>
        public Dictionary<string, SKColor> SeriesColors => new Dictionary<string, SKColor>
        {
            { "0x60", SKColors.Yellow },
        };

        public string[] SlaveAddress => new[] { "0x60" };

        public string ProductName => "VCNL36758";
        public string SeriesName => "PS";

        public IObservable<(string ProductName, string SlaveAddress, ushort Data)> GetDataStream()
        {
            return _sensorControlService.Sensor0x60PsStream
                .Select(data => (ProductName, "0x60", data));
        }
    }
}
