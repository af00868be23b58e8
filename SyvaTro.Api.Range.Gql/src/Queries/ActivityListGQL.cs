/*
 * Builds the paged activity-list query. take and skip default to the first 30 items, and hidden
 * activities are left out unless includeHidden is true. A null kind filter is replaced by a fixed
 * set of ten kinds.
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
public class ActivityListGQL : BaseRequest {
public ActivityListGQL(Func<ILogin> loginFunc, int take = 30, int skip = 0, ActivityKind[] activityKinds = null,
                    bool includeHidden = false) : base(loginFunc) {
Query = ReadQuery("activity-list.graphql");
OperationName = "ActivityList";
// Only null triggers the default set. An empty array is sent exactly as given.
activityKinds ??= new ActivityKind[]{
ActivityKind.COMBINE_TEST,
ActivityKind.TEST,
ActivityKind.COURSE_PLAY,
ActivityKind.RANGE_BULLS_EYE,
ActivityKind.RANGE_CAPTURE_THE_FLAG,
ActivityKind.RANGE_HIT_IT,
ActivityKind.RANGE_PRACTICE,
ActivityKind.RANGE_FIND_MY_DISTANCE,
ActivityKind.SESSION,
ActivityKind.SCREENCAST
};
Variables = new {
take = take,
skip = skip,
activityKinds = activityKinds,
includeHidden = includeHidden
};
}}}
