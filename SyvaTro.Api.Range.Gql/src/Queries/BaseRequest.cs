/*
 * Base for every GraphQL request here. It holds a delegate that yields the current login; each
 * time the request is turned into an HTTP message, it checks that login and adds its token as a
 * Bearer header. It also loads query text from embedded resources into a process-wide cache.
 * Callers should await RefreshToken before sending, because the message conversion throws on an
 * expired token rather than refreshing it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using GraphQL;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Authentication;
using System.Threading.Tasks;
using GraphQL.Client.Abstractions;
using SyvaTro.Api.Range.Gql.Queries;
using SyvaTro.Api.Range.Gql;
using System.Reflection;
using System.IO;


namespace SyvaTro.Api.Range.Gql.Queries{
public abstract class BaseRequest : GraphQLHttpRequest, ILoginRequest {
/// <summary>
/// A static cache shared by all requests, accessed under a lock so calls from several threads do not
/// race on it.
/// </summary>
private static Dictionary<string, string> _queries =  new Dictionary<string, string>();
/// <summary>
/// The delegate is called on each conversion and refresh, not once, so a request sent later uses
/// the login that is current at that time.
/// </summary>
private readonly Func<ILogin> _loginFunc;
public BaseRequest(Func<ILogin> loginFunc) {
_loginFunc = loginFunc ?? throw new ArgumentNullException("loginFunc");
}
public override HttpRequestMessage ToHttpRequestMessage(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer) {
var login = _loginFunc();
if (login == null) {
throw new InvalidOperationException("Login passed is null");
}
if(login.TokenExpiration <= DateTime.UtcNow) {
throw new InvalidOperationException("Token expired. Refresh before use");
}
var result = base.ToHttpRequestMessage(options, serializer);
result.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", login.Token);
return result;
}
public Task RefreshToken(CancellationToken cancellationToken = default) {
var login = _loginFunc();
if (login == null) {
return Task.FromException(new InvalidOperationException("Login is null"));
}
// A refresh is started when the token is null or when it has expired. Otherwise the returned task
// is already complete.
if(login.Token == null || login.TokenExpiration <= DateTimeOffset.UtcNow) {
return login.GetToken(cancellationToken);
}
return Task.CompletedTask;
}
/// <summary>
/// The resource name is the assembly's simple name, a dot, then the file name:
/// activity-list.graphql in an assembly named X becomes X.activity-list.graphql. Text is stored
/// only after a successful read. If no resource has that name, the null stream makes the
/// StreamReader constructor throw, and nothing is cached.
/// </summary>
protected static string ReadQuery(string fileName){
lock(_queries){
if(_queries.ContainsKey(fileName)){
return _queries[fileName];
}
var asm = typeof(BaseRequest).Assembly;
var asmName = asm.GetName().Name;
using(var stream = asm.GetManifestResourceStream($"{asmName}.{fileName}"))
using(var reader = new StreamReader(stream)){
var result = reader.ReadToEnd();
_queries.Add(fileName, result);
return result;
}
}
}
}}
