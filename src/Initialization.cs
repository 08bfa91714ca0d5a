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
    /// <summary>
    /// Writes the start-up register set to the sensor. Each value comes from the config under its
    /// key, or from the default shown beside it.
    /// </summary>
    public class Initialization : SensorInitializationBase
    {
        private readonly ProxSensor _prox;

        public Initialization(ProxSensor proxSensor,IInitializationConfigProvider configProvider,ILogger<Initialization>? logger = null): base(configProvider, logger)
        {
               
            _prox = proxSensor ?? throw new ArgumentNullException(nameof(proxSensor));
        }

        public override async Task InitializeWithConfiguration(Dictionary<string, object> config)
        {
               
            // The driver calls are synchronous, so running them in Task.Run keeps the register
            // writes off the caller's thread.
            await Task.Run(() =>
            {
                // All other writes sit between this PS_SD write and the last one. Both read the
                // "PS_SD" key, so a configured value applies to both, and the differing defaults
                // apply only when the key is absent.
                var psSd = GetConfigValue(config, "PS_SD", RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_EN);
                _prox.SET_PS_SD(psSd);
                var psScEn = GetConfigValue(config, "PS_SC_EN", RegisterTable.PS_CONF3.High.PS_SC_EN.PS_SC_EN_EN);
                _prox.SET_PS_SC_EN(psScEn);
                var psScLevel = GetConfigValue(config, "PS_SC_LEVEL", RegisterTable.PS_CONF3.High.PS_SC_LEVEL.PS_SC_LEVEL4);
                _prox.SET_PS_SC_LEVEL(psScLevel);
                var psCurrent = GetConfigValue(config, "PS_CURRENT", RegisterTable.PS_CONF3.High.PS_CURRENT.PS_CURRENT_240mA);
                _prox.SET_PS_CURRENT(psCurrent);
                var psCal = GetConfigValue(config, "PS_CAL", RegisterTable.PS_CONF1.Low.PS_CAL.PS_CAL_EN);
                _prox.SET_PS_CAL(psCal);
                // Called after the PS_CONF3 and PS_CAL writes and before PS_ON, so reordering
                // changes which values it follows.
                _prox.SET_DEFAULT();
                var psOn = GetConfigValue(config, "PS_ON", RegisterTable.PS_CONF1.Low.PS_ON.PS_ON_EN);
                _prox.SET_PS_ON(psOn);
                var psMode = GetConfigValue(config, "PS_MODE", RegisterTable.PS_CONF3.Low.PS_MODE.PS_MODE_AUTO);
                _prox.SET_PS_MODE(psMode);
                var psPeriod = GetConfigValue(config, "PS_PERIOD", RegisterTable.PS_CONF2.Low.PS_PERIOD.PS_PERIOD_40ms);
                _prox.SET_PS_PERIOD(psPeriod);
                var psHg = GetConfigValue(config, "PS_HG", RegisterTable.PS_CONF2.High.PS_HG.PS_HG_x2);
                _prox.SET_PS_HG(psHg);
                var psMPS = GetConfigValue(config, "PS_MPS", RegisterTable.PS_CONF2.High.PS_MPS.PS_MPS_8P);
                _prox.SET_PS_MPS(psMPS);
                var psIt = GetConfigValue(config, "PS_IT", RegisterTable.PS_CONF2.High.PS_IT.PS_IT_4T);
                _prox.SET_PS_IT(psIt);
                var psOffset = GetConfigValue(config, "PS_OFFSET", RegisterTable.PS_CONF3.Low.PS_OFFSET.PS_OFFSET_EN);
                _prox.SET_PS_OFFSET(psOffset);
                // PS_CANC has no field enum and takes a raw ushort count.
                var psCanc = GetConfigValue(config, "PS_CANC", (ushort)10);
                _prox.SET_PS_CANC(psCanc);
                // The default thresholds keep low (200) below high (1000).
                var psTHDL = GetConfigValue(config, "PS_THDL", (ushort)200);
                _prox.SET_PS_THDL(psTHDL);
                var psTHDH = GetConfigValue(config, "PS_THDH", (ushort)1000);
                _prox.SET_PS_THDH(psTHDH);
                var psInt = GetConfigValue(config, "PS_INT", RegisterTable.PS_CONF2.Low.PS_INT.PS_INT_LOGIC_MODE);
                _prox.SET_PS_INT(psInt);
                var psSpInt = GetConfigValue(config, "PS_SP_INT", RegisterTable.PS_CONF3.Low.PS_SP_INT.PS_SP_INT_EN);
                _prox.SET_PS_SP_INT(psSpInt);
                var psPers = GetConfigValue(config, "PS_PERS", RegisterTable.PS_CONF2.Low.PS_PERS.PS_PERS_1times);
                _prox.SET_PS_PERS(psPers);
                var psSD = GetConfigValue(config, "PS_SD", RegisterTable.PS_CONF2.Low.PS_SD.PS_SD_DIS);
                _prox.SET_PS_SD(psSD);

            });
            // Gives the device 30 ms after the last write before the caller continues.
            await Task.Delay(30);

        }
    }
}
