/*
 * Builds two device-instance mutations: one registers or updates a notification token, the other
 * unregisters a device. The constructor only passes the login on, so each factory sets the query,
 * operation name and variables itself.
 */
using System;
using System.Net.Http;
using GraphQL;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Authentication;
using GraphQL.Client.Abstractions;
using SyvaTro.Api.Range.Gql.Queries;
using SyvaTro.Api.Range.Gql;


namespace SyvaTro.Api.Range.Gql.Queries{
public class DevInstanceGQL : BaseRequest {
/// <summary>
/// The anonymous object's member names are taken from the parameters and become the GraphQL
/// variable names, so renaming a parameter changes what the server receives.
/// </summary>
public static DevInstanceGQL UpdateNotificationToken(
            Func<ILogin> loginFunc, 
            string tokenId, 
            string language, 
            Models.DevicePlatform platform, 
            string appName,
            string appVersion, 
            string deviceId
)
            => new DevInstanceGQL(loginFunc) {                                                    
                Query = ReadQuery("devinstance-notification-token-mutation.graphql"),
                OperationName = "DevInstanceUpdateNotificationToken",
                Variables = new { tokenId, language, platform, appName , appVersion, deviceId }
};

/// <summary>
/// Sends only the device id as a variable.
/// </summary>
public static DevInstanceGQL UnregisterNotificationToken(
            Func<ILogin> loginFunc, 
            string deviceId
)
            => new DevInstanceGQL(loginFunc) {                                                    
                Query = ReadQuery("devinstance-notification-unregister-mutation.graphql"),
                OperationName = "DevInstanceUnregisterNotificationToken",
                Variables = new { deviceId }
};

public DevInstanceGQL(Func<ILogin> loginFunc) : base(loginFunc) {
}
}}
