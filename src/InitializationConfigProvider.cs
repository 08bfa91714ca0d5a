/*
 * Binds the generic initialization config provider to RegisterTable and passes the configuration
 * service straight to its base constructor.
 */
using Xplorer.Demo.Core.Services.Configuration;
using Xplorer.Demo.Core.Products.Base;

namespace VCNL36758
{
    public class InitializationConfigProvider : InitializationConfigProvider<RegisterTable>
    {
        public InitializationConfigProvider(IGenericConfigurationService<RegisterTable> configurationService) : base(configurationService)
        {
        }
    }
}
