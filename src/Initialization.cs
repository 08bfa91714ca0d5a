/*
 * Writes a fixed sequence of proximity-sensor settings through ProxSensor. Each value is taken
 * from a configuration dictionary by key, or from the fallback passed beside it.
 * InitializeWithConfiguration runs all the writes on one thread-pool task, then waits 30 ms before
 * completing. The driver comes from the constructor, and every call writes through that same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xplorer.Demo.Core.Services.Configuration;
using Xplorer.Demo.Core.Products.Base;
using VCNL36758.Proximity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace VCNL36758
{
    public class Initialization : SensorInitializationBase
    {
        private readonly ProxSensor _prox;

        public Initialization(ProxSensor proxSensor,IInitializationConfigProvider configProvider,ILogger<Initialization>? logger = null): base(configProvider, logger)
        {
               
            // A null driver fails at construction. The logger is optional and is handed to the
            // base class.
            _prox = proxSensor ?? throw new ArgumentNullException(nameof(proxSensor));
        }

        public override async Task InitializeWithConfiguration(Dictionary<string, object> config)
        {
               
            // Awaiting the task lets an exception from any write reach the caller, and the delay
            // starts only after the last write.
            await Task.Run(() =>
            {
                // PS_SD is written first with PS_SD_EN and again last with PS_SD_DIS, so these two
                // writes bracket every other write. Both read the same key, so a PS_SD entry in
                // config makes the two writes equal.
                _prox.SET_PS_SD(GetConfigValue(config, "PS_SD", RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_EN));
                _prox.SET_PS_SC_EN(GetConfigValue(config, "PS_SC_EN", RegisterTable.PS_CONF3.High.PS_SC_EN.PS_SC_EN_EN));
                _prox.SET_PS_SC_LEVEL(GetConfigValue(config, "PS_SC_LEVEL", RegisterTable.PS_CONF3.High.PS_SC_LEVEL.PS_SC_LEVEL4));
                _prox.SET_PS_CURRENT(GetConfigValue(config, "PS_CURRENT", RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_240mA));
                _prox.SET_PS_CAL(GetConfigValue(config, "PS_CAL", RegisterTable.PS_CONF1.Low.PS_CAL.PS_CAL_EN));
                // SET_DEFAULT takes no config key, so it always runs, after the SC, current and
                // CAL writes and before the rest.
                _prox.SET_DEFAULT();
                _prox.SET_PS_ON(GetConfigValue(config, "PS_ON", RegisterTable.PS_CONF1.Low.PS_ON.PS_ON_EN));
                _prox.SET_PS_MODE(GetConfigValue(config, "PS_MODE", RegisterTable.PS_CONF3.Low.PS_MODE.PS_MODE_AUTO));
                _prox.SET_PS_PERIOD(GetConfigValue(config, "PS_PERIOD", RegisterTable.PS_CONF2.Low.PS_PERIOD.PS_PERIOD_40ms));
                _prox.SET_PS_HG(GetConfigValue(config, "PS_HG", RegisterTable.PS_CONF2.High.PS_HG.PS_HG_x2));
                _prox.SET_PS_MPS(GetConfigValue(config, "PS_MPS", RegisterTable.PS_CONF2.High.PS_MPS.PS_MPS_8P));
                _prox.SET_PS_IT(GetConfigValue(config, "PS_IT", RegisterTable.PS_CONF2.High.PS_IT.PS_IT_4T));
                _prox.SET_PS_OFFSET(GetConfigValue(config, "PS_OFFSET", RegisterTable.PS_CONF3.Low.PS_OFFSET.PS_OFFSET_EN));
                // The casts make these fallbacks ushort values rather than int.
                _prox.SET_PS_CANC(GetConfigValue(config, "PS_CANC", (ushort)10));
                _prox.SET_PS_THDL(GetConfigValue(config, "PS_THDL", (ushort)200));
                _prox.SET_PS_THDH(GetConfigValue(config, "PS_THDH", (ushort)1000));
                _prox.SET_PS_INT(GetConfigValue(config, "PS_INT", RegisterTable.PS_CONF2.Low.PS_INT.PS_INT_LOGIC_MODE));
                _prox.SET_PS_SP_INT(GetConfigValue(config, "PS_SP_INT", RegisterTable.PS_CONF3.Low.PS_SP_INT.PS_SP_INT_EN));
                _prox.SET_PS_PERS(GetConfigValue(config, "PS_PERS", RegisterTable.PS_CONF2.Low.PS_PERS.PS_PERS_1times));
                _prox.SET_PS_SD(GetConfigValue(config, "PS_SD", RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_DIS));

            });
            await Task.Delay(30);

        }
    }
}
