/*
 * Finds Web Forms partial views in one module folder only.
 */
using System.Web.Mvc;

namespace EPiServer.Social
{
	public class SocialProvidersViewEngine : WebFormViewEngine
	{
		public SocialProvidersViewEngine()
		{
			// Replaces the default paths: {1} is the controller name, {0} the view name.
			PartialViewLocationFormats = new[]
			{
				"~/modules/EPiServer.Social/Providers/Views/{1}/{0}.ascx"
			};
		}
	}
}
