/*
 * A Xamarin.Forms view whose only state is a settable ad unit id.
 */
using Xamarin.Forms;

namespace Obvevik.Controls
{
    public class AdControlView : View
    {
        public string adUnitId { get; set; }
        
        public AdControlView()
        {

        }
    }
}
