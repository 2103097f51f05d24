/*
 * Wraps a message record: the channel constructor creates a new backing object from the channel's
 * container and stores the channel's URI string under "channel_uri". Both constructors set
 * message_type to 0, and Send logs and then calls the base Save. The three subclasses only forward
 * the channel constructor, so they also carry type 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DRANEVIK
{
public class Message : ExternalDataWrapper {
	private string sender;
	private List<User> recipients = new List<User> ();
	public static string MESSAGE_TYPE = "message_type";
	public Message() {
		VLog.log("default message constructor");
		SetInt (MESSAGE_TYPE, 0);
	}
	private static string MESSAGE_CHANNEL_URI = "channel_uri";
	private static string MESSAGE_SENDER_URI = "sender_uri";
	public Message(Channel channel) : base(channel.GetContainer().NewKiiObject()) {
		SetChannelUri (channel.GetChannelContainer ().Uri.ToString());
		SetInt (MESSAGE_TYPE, 0);
	}
	/// <summary>
	/// The sender is held only in this field; unlike the URIs, it is not written through Set.
	/// </summary>
	public string Sender {
		get {
			return sender;
		}
		set {
			sender = value;
		}
	}

	/// <summary>
	/// The property has no setter, but it returns the live field, so callers add or remove
	/// recipients directly.
	/// </summary>
	public List<User> Recipients {
		get { 
			return recipients; 
		}
	}

    public void Send()
    {
        VLog.log(VLogType.Networking, "==============++++++++++++++++++++ SAVING message....==============++++++++++++++++++++");

        Save();
    }

    public String GetChannelUri()
    {
        return GetString (MESSAGE_CHANNEL_URI);
    }

    public void SetChannelUri(String uri)
    {
        Set (MESSAGE_CHANNEL_URI, uri);
    }
    
    public String GetSenderUri()
    {
        return GetString (MESSAGE_SENDER_URI);
    }
    
    public void SetSenderUri(String uri)
    {
        Set (MESSAGE_SENDER_URI, uri);
    }
    

}

public class NotifyMessage : Message{
		
	public NotifyMessage(Channel channel) : base(channel){
		
	}

}

public class PictureMessage : Message{
	
	public PictureMessage(Channel channel) : base(channel){
		
	}
	
}

public class PostcardMessage : PictureMessage{
	
	public PostcardMessage(Channel channel) : base (channel){

	}
	
}
}
