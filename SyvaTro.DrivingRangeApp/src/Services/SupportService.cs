/*
 * Opens the device mail composer with a support recipient and a fill-in template body. When a zip
 * of the app's log files can be built, it is attached. A failure while zipping the logs alerts the
 * user but still lets the email be composed without an attachment. Exceptions from composing the
 * email are logged and not rethrown to the caller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xamarin.Essentials;

namespace SyvaTro.DrivingRangeApp.Services
{
	public class SupportService : BaseService, ISupportService
	{
		private readonly ILogger<SiteService> _logger;
		private readonly IUserInteraction _userInteraction;

		public SupportService(ILogger<SiteService> logger, IUserInteraction userInteraction)
		{
			_logger = logger;
			_userInteraction = userInteraction;
		}

		public async Task SendSupportEmail()
		{
			// Experimental Xamarin.Essentials features are switched on before any email API is
			// used.
			ExperimentalFeatures.Enable();
			// Stays empty when zipping fails, and that empty value is what skips the attachment
			// below.
			var attachmentPath = string.Empty;

			try
			{
				attachmentPath = LoggingHelper.GetPathToZippedLogFiles("");

			}
			catch (System.Exception e)
			{
				_userInteraction.Alert($"Could not share all logs via email: {e.Message}");
				_logger.LogError(e, "Could not share all logs via email");
			}

			// The body gives blank Location, Time, Bay and Description lines for the user to fill
			// in before sending.
			var recipients = new List<string> {"support@range-help.example"};
			var subject = "SyvaTro Range Support Email";
			var body = "Thank you for contacting SyvaTro Support";
			body += System.Environment.NewLine;
			body += System.Environment.NewLine;
			body +=
				"In order to help us resolve your issue, please provide us with the following information:";
			body += System.Environment.NewLine;
			body += System.Environment.NewLine;
			body += "Location: ";
			body += System.Environment.NewLine;
			body += "Time: ";
			body += System.Environment.NewLine;
			body += "Bay: ";
			body += System.Environment.NewLine;
			body += "Description: ";
			body += System.Environment.NewLine;
			body += System.Environment.NewLine;
			body += "Thank you very much for contacting support. We will investigate and get back to you as soon as possible.";
			body += System.Environment.NewLine;

			try
			{
				var message = new EmailMessage
				{
					To = recipients,
					Subject = subject,
					Body = body,
				};

				if (attachmentPath != string.Empty)
				{
					message.Attachments.Add(new EmailAttachment(attachmentPath));
				}

				await Email.ComposeAsync(message);
			}
			catch (FeatureNotSupportedException fbsEx)
			{
				_logger.LogError(fbsEx, "Email is not supported on this device");
				// Email is not supported on this device
			}
			catch (System.Exception ex)
			{
				_logger.LogError(ex, $"Could not compose support email.");
				// Some other exception occurred
			}
		}
	}
}
