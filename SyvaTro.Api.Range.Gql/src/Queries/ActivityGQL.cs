/*
 * Builds authenticated GraphQL requests for one activity, identified by its id: either a hide or
 * unhide mutation, or a report query whose text and operation name depend on the activity kind.
 * Both factory methods go through the constructor, which sets the variables to the id, and then
 * set Query and OperationName. The query text comes from the base class's shared embedded-resource
 * cache.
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
public class ActivityGQL : BaseRequest {
/// <summary>
/// The hide flag only chooses which query file is loaded. The operation name and the id variable
/// are the same for hide and unhide.
/// </summary>
public static ActivityGQL HideMutation(Func<ILogin> loginFunc, string id, bool hide){
return new ActivityGQL(loginFunc, id){
Query = hide ? ReadQuery("activity-hide-mutation.graphql") : ReadQuery("activity-unhide-mutation.graphql"),
OperationName = "HideActivityMutation"
};
}
public static ActivityGQL GetActivityQuery(Func<ILogin> loginFunc, ActivityKind activityKind, string id){
var request = new ActivityGQL(loginFunc, id);
(request.Query, request.OperationName) = GetQueryOperation(activityKind);
return request;
}
public ActivityGQL(Func<ILogin> loginFunc, string id) : base(loginFunc) {
Variables = new { id = id };
}
/// <summary>
/// The three range game kinds share one query and one operation name. The practice file is a
/// template: its &lt;activityType&gt; placeholder is replaced, so RANGE_FIND_MY_DISTANCE yields
/// RangeFindMyDistanceActivity. Replace returns a new string, so the cached template keeps its
/// placeholder for the next call. Any other kind throws, so GetActivityQuery fails before a request
/// is returned.
/// </summary>
private static (string Query, string OperationName) GetQueryOperation(ActivityKind activityKind) => activityKind switch {
ActivityKind.COURSE_PLAY => (ReadQuery("activity-course-report.graphql"),  "CourseReport"),
ActivityKind.COMBINE_TEST => (ReadQuery("activity-combine.graphql"), "CombineActivityReport"),
ActivityKind.TEST => (ReadQuery("activity-test.graphql"), "TestActivityReport"),
ActivityKind.SESSION => (ReadQuery("activity-session.graphql"), "SessionReport"),
ActivityKind.RANGE_BULLS_EYE => (ReadQuery("activity-range-game.graphql"),  "RangeGameReport"),
ActivityKind.RANGE_HIT_IT => (ReadQuery("activity-range-game.graphql"),  "RangeGameReport"),
ActivityKind.RANGE_CAPTURE_THE_FLAG => (ReadQuery("activity-range-game.graphql"),  "RangeGameReport"),
ActivityKind.RANGE_PRACTICE => (ReadQuery("activity-range-practice.graphql").Replace("<activityType>", "RangePracticeActivity"), "RangePracticeReport"),
ActivityKind.RANGE_FIND_MY_DISTANCE => (ReadQuery("activity-range-practice.graphql").Replace("<activityType>", "RangeFindMyDistanceActivity"), "RangePracticeReport"),
_ => throw new InvalidOperationException($"Don't know how to fetch Activity {activityKind}")
};
}}
