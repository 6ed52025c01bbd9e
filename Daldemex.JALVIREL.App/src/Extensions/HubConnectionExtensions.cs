using Microsoft.AspNetCore.SignalR.Client;

namespace Daldemex.JALVIREL.App.Extensions;

public static class HubConnectionExtensions
{
	/// <summary>
	/// Starts the connection; after a failed start it waits 0 to 4 s and tries again, until the
	/// connection stands, so a server that is away for a while is reached once it is back.
	/// </summary>
	public static async Task StartUntilConnectedAsync(this HubConnection hubConnection)
	{
		while (true)
		{
			try
			{
				await hubConnection.StartAsync();
				return;
			}
			catch (Exception)
			{
				await Task.Delay(new Random().Next(0, 5) * 1000);
			}
		}
	}
}
