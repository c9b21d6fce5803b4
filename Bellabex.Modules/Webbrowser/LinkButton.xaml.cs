/*
 * Creates a user control whose loaded markup binds to a view model built from a url and image
 * source.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Webbrowser {
	/// <summary>
	/// LinkButton.xaml の相互作用ロジック
	/// </summary>
	public partial class LinkButton : System.Windows.Controls.UserControl {
		public LinkButton( string url, string imageSource ) {
			this.InitializeComponent();
			// Each instance gets its own view model from the constructor's arguments.
			this.DataContext = new LinkButtonViewModel( url, imageSource );
		}
	}
}
