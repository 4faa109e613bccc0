/*
 * Markup extension translating a key through the HappyBa language resource manager.
 */
using HappyBa.Localization;

namespace HappyBa.Code.Localization
{
	public class TrExtension : Mnk.Library.WpfControls.Localization.TranslateExtension
	{
		#region Constructors


		public TrExtension(string key)
			: base(key, HappyBaLang.ResourceManager)
		{

		}

		#endregion
	}
}
