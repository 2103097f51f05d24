/*
 * Social connect callback carrying the KiiUser, the Provider and any Exception.
 */
using System;
using UnityEngine;

namespace KiiCorp.Cloud.Storage.Connector
{

    public delegate void KiiSocialCallback(KiiCorp.Cloud.Storage.KiiUser user, Provider provider, Exception exception);

}
