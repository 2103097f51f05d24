// Stand-in for the Kii cloud SDK (the game's server, in-process): server code endpoints.
using System;
using JsonOrg;

namespace KiiCorp.Cloud.Storage
{
	public class KiiServerCodeEntry
	{
		private string mName;

		internal KiiServerCodeEntry(string name)
		{
			mName = name;
		}

		/// <summary>
		/// Runs the endpoint registered with KiiServer.RegisterServerCode; an unregistered endpoint
		/// or one that throws answers with an error, and the result is then null.
		/// </summary>
		public void Execute(KiiServerCodeEntryArgument argument, KiiServerCodeEntryCallback callback)
		{
			KiiServerCodeExecResult result = null;
			Exception e = KiiServer.Call(delegate
			{
				Func<JsonObject, JsonObject> body;
				if (!KiiServer.serverCode.TryGetValue(mName, out body))
				{
					throw new CloudException(404, "ENDPOINT_NOT_FOUND: " + mName);
				}
				result = new KiiServerCodeExecResult(body(argument.mArgs));
			});
			callback(this, argument, result, e);
		}
	}

	public class KiiServerCodeEntryArgument
	{
		internal JsonObject mArgs;

		public static KiiServerCodeEntryArgument NewArgument(JsonObject args)
		{
			KiiServerCodeEntryArgument argument = new KiiServerCodeEntryArgument();
			argument.mArgs = args;
			return argument;
		}
	}

	public class KiiServerCodeExecResult
	{
		private JsonObject mBody;

		internal KiiServerCodeExecResult(JsonObject body)
		{
			mBody = body;
		}

		/// <summary>
		/// The whole response body.
		/// </summary>
		public JsonObject ReturnedValue
		{
			get { return mBody; }
		}
	}
}
