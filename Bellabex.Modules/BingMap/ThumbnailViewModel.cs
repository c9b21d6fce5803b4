/*
 * Data for one product pin: its product id, name, description and map Location.
 */
using Dymbrary.ViewModels;
using MapControl;

namespace Bellabex.Modules.BingMap {
    public class ThumbnailViewModel : BaseViewModel {
        public int ProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        
        public Location Location { get; set; }
    }
}
