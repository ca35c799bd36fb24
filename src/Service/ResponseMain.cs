/*
 * Carries the status text, which defaults to "false", and a message that every response inherits.
 */
namespace TalsaVex.Service
{
	public class ResponseMain
	{
		public string status { get; set; } = "false";
		public string pesan { get; set; } = "";
	}
}
