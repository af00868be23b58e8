/*
 * Holds hard-coded endpoint catalogs for a debug picker. One part is a per-stage table of default
 * URLs. The other part is five builder methods, and each builds a fixed list of Environment
 * entries, groups it by StageType into labelled EnvironmentGroup objects, and moves one chosen
 * stage group to the front. Every builder runs the same pipeline: build the list, run a deferred
 * LINQ group query, run a stable bool-keyed sort, then call ToList, which runs the query. The
 * builders don't read Defaults or each other, so they can be called in any order. Defaults is the
 * only state the class keeps between calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// The class is static, so Defaults is created once, by the type initializer, before its first
    /// use. The collection initializer calls Add for each stage, so a repeated StageType key would
    /// throw ArgumentException during initialization, and that would surface as
    /// TypeInitializationException on first access. The builders type their URLs separately from
    /// Defaults. Editing a URL in Defaults doesn't change any grouped list, and changing a returned
    /// group doesn't change Defaults. Defaults has no render server column, so the render server
    /// choices exist only in GetRenderServerEnvironmentGroup.
    /// </summary>
    public static class EnvironmentDataHelper
    {
        /// <summary>
        /// This holds one endpoint list per stage, in the order cloud API, login, web portal, so
        /// callers pick an endpoint by its index in the list. The property is get-only, but the
        /// dictionary and its lists are single shared instances that any caller can change, and
        /// every later reader sees that change. Reading a stage that has no entry with the indexer
        /// throws KeyNotFoundException. GraphQl has a default set here but does not appear in any
        /// of the grouping methods below.
        /// </summary>
        public static Dictionary<StageType, List<string>> Defaults { get; } = new Dictionary<StageType, List<string>>
        {
            {
                StageType.LocalSite, new List<string>
                {
                    "https://api.range.example",
                    "https://login.range.example",
                    "https://range.example",
                }
            },
            {
                StageType.Production, new List<string>
                {
                    "https://api.range.example",
                    "https://login.range.example",
                    "https://range.example",
                }
            },
            {
                StageType.Staging, new List<string>
                {
                    "https://cloud-api-staging.webapps.example",
                    "https://login-staging.webapps.example",
                    "https://dr-cloud-web-staging.webapps.example"
                }
            },
            {
                StageType.Test, new List<string>
                {
                    "https://dr-cloud-api-test.golfdev.example",
                    "https://login-test.webapps.example",
                    "https://dr-cloud-web-test.webapps.example"
                }
            },
            {
                StageType.Development, new List<string>
                {
                    "https://dr-cloud-api-dev.golfdev.example",
                    "https://login-dev.golfdev.example",
                    "https://golf-portal-dev.golfdev.example"
                }
            },
            {
                StageType.GraphQl, new List<string>
                {
                    "https://dr-cloud-api-graphql.golfdev.example",
                    "https://login-dev.golfdev.example",
                    "https://golf-portal-dev.golfdev.example"
                }
            }
        };


        /// <summary>
        /// Builds the selectable site servers grouped by stage, with the LocalSite group first.
        /// Every call creates new lists, so a caller can change the result without affecting later
        /// calls.
        /// </summary>
        public static List<EnvironmentGroup> GetSiteEnvironmentGroup()
        {
            // Entry names are not unique within this list. Some pairs share a Name and differ only
            // by Link, so Link is the value that tells entries apart.
            var sites = new List<Environment>
            {
                new Environment
                {
                    // An entry's StageType is what groups it, so setting it here decides which
                    // group and position the entry ends up in.
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Lab DK Dev",
                        Link = "https://lab-dk-001.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 55 Dev",
                        Link = "https://dr-siteserver-venue55-dk.golfdev.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 25 Dev",
                        Link = "https://dr-siteserver-venue25-de.golfdev.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Test,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 74 Test Relay",
                        Link = "https://test-venue74-dk.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Test,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 55 Test Relay",
                        Link = "https://test-venue55-dk.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Test,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 38 Test Relay",
                        Link = "https://test-venue38-dk.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 01",
                        Link = "https://venue01-ae.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 02",
                        Link = "https://venue02-bs.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 03",
                        Link = "https://venue03-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 04",
                        Link = "https://venue04-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 05",
                        Link = "https://venue05-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 06",
                        Link = "https://venue06-pr.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 07",
                        Link = "https://venue07-md-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 08",
                        Link = "https://venue08-ie.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 09",
                        Link = "https://venue09-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 10",
                        Link = "https://venue10-mi-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 11",
                        Link = "https://venue11-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 12",
                        Link = "https://venue12-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 13 ",
                        Link = "https://venue13-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 14",
                        Link = "https://venue14-dk.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 15",
                        Link = "https://venue15-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 16",
                        Link = "https://venue16-nv-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 17",
                        Link = "https://venue17-mi-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 18",
                        Link = "https://venue18-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 19",
                        Link = "https://venue19-2-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 20",
                        Link = "https://venue20-de-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 21",
                        Link = "https://venue21-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 22",
                        Link = "https://venue22-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 23",
                        Link = "https://venue23-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 24",
                        Link = "https://venue24-nl.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 25",
                        Link = "https://venue25-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 26",
                        Link = "https://venue26-is.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 27",
                        Link = "https://venue27-2-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 28",
                        Link = "https://venue28-fr.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 29",
                        Link = "https://venue29-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 30",
                        Link = "https://venue30-ca-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 31",
                        Link = "https://venue31-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 32",
                        Link = "https://venue32-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 33",
                        Link = "https://venue33-se.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 34",
                        Link = "https://venue34-hi-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 35",
                        Link = "https://venue35-ch.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 36",
                        Link = "https://venue36-ny-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 37",
                        Link = "https://venue37-il-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 38",
                        Link = "https://venue38-dk.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 39",
                        Link = "https://venue39-2-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 39",
                        Link = "https://venue39-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 40",
                        Link = "https://venue40-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 41",
                        Link = "https://venue41-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 42",
                        Link = "https://venue42-fr.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 43",
                        Link = "https://venue43-fr.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 44",
                        Link = "https://venue44-nj-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 45",
                        Link = "https://venue45-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 46",
                        Link = "https://venue46-pa-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 47",
                        Link = "https://venue47-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 48",
                        Link = "https://venue48-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 49",
                        Link = "https://venue49-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 50",
                        Link = "https://venue50-ca.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 51",
                        Link = "https://venue51-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 52",
                        Link = "https://venue52-1-qa.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 52",
                        Link = "https://venue52-2-qa.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 53",
                        Link = "https://venue53-tx-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 54",
                        Link = "https://venue54-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 55",
                        Link = "https://venue55-dk.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 56",
                        Link = "https://venue56-de.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 57",
                        Link = "https://venue57-jp.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 58",
                        Link = "https://venue58-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 59",
                        Link = "https://venue59-uk.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 60",
                        Link = "https://venue60-az-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 61",
                        Link = "https://venue61-ca.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 62",
                        Link = "https://venue62-cl.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 63",
                        Link = "https://venue63-ca.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 64",
                        Link = "https://venue64-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 65 (Cover/Wedge)",
                        Link = "https://venue65-2-ca-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 65 (Bay)",
                        Link = "https://venue65-ca-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 66",
                        Link = "https://venue66-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 67",
                        Link = "https://venue67-al-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 68",
                        Link = "https://venue68-ae.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 69",
                        Link = "https://venue69-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 70",
                        Link = "https://venue70-wi-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 71 (1)",
                        Link = "https://venue71-ca.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 72",
                        Link = "https://venue72-mo-us.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 73",
                        Link = "https://venue73-gb.relay.range.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.LocalSite,
                    ServerDetail = new ServerDetail
                    {
                        Name = "LocalSite",
                        Link = "https://localsite.range.example"
                    }
                }
            };

            // GroupBy emits groups in the order each key first appears in the source list, and it
            // keeps the source order of items within each group. Where an entry sits in the list
            // above therefore decides both the group order and the row order within a group.
            // Adding a new stage's first entry early in the list moves that whole group earlier.
            var query = from listItem in sites
                        group listItem by listItem.StageType
                        into groupItem
                        select new EnvironmentGroup
                        {
                            // The enum name becomes the group's StageType string. The orderby
                            // below compares against nameof(StageType.LocalSite), which yields the
                            // same text. Renaming the enum member keeps both sides in step, but
                            // callers that match on the literal text would no longer match.
                            StageType = groupItem.Key.ToString(),
                            Environments = (from item in groupItem
                                            select item).ToList()
                        };
            // The ordering key is a bool, and OrderByDescending puts true before false, so only
            // the LocalSite group moves to the front. LINQ's OrderBy is a stable sort, so the
            // remaining groups keep the order produced by the grouping step. In this list
            // LocalSite is the last entry, so the result is LocalSite, Development, Test,
            // Production. Without this step LocalSite would come last.
            return (from listItem in query
                    orderby listItem.StageType == nameof(StageType.LocalSite) descending
                    select listItem).ToList();
        }

        /// <summary>
        /// Builds the cloud API choices grouped by stage, with the Development group first. Every
        /// call returns new lists.
        /// </summary>
        public static List<EnvironmentGroup> GetApiEnvironmentGroup()
        {
            // This list's order sets the group order and row order, because grouping keeps
            // first-appearance order.
            var apiServers = new List<Environment>
            {
                new Environment
                {
                    // This list has five entries in four stages: Development has 2, and Test,
                    // Staging and Production have 1 each. Within Development, dr-cloud-api-dev
                    // stays ahead of dr-cloud-api-release because grouping keeps source order.
                    // Suppose the Test entry were moved above this one. The grouping step would
                    // then emit Test, Development, Staging, Production, and the sort would still
                    // lift Development, giving Development, Test, Staging, Production. The
                    // Production entry's Name is an interpolated string with no placeholders, so
                    // it is the plain text Production.
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "dr-cloud-api-dev",
                        Link = "https://dr-cloud-api-dev.golfdev.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "dr-cloud-api-release",
                        Link = "https://dr-cloud-api-release.golfdev.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Test,
                    ServerDetail = new ServerDetail
                    {
                        Name = "dr-cloud-api-test",
                        Link = "https://dr-cloud-api-test.golfdev.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Staging,
                    ServerDetail = new ServerDetail
                    {
                        Name = "cloud-api-staging",
                        Link = "https://cloud-api-staging.webapps.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = $"Production",
                        Link = "https://api.range.example",
                    }
                },
            };

            // Items are grouped by stage in first-appearance order, and each group's items keep
            // their source order.
            var query = from listItem in apiServers
                        group listItem by listItem.StageType
                        into groupItem
                        select new EnvironmentGroup
                        {
                            // The group label is the enum member's name.
                            StageType = groupItem.Key.ToString(),
                            Environments = (from item in groupItem
                                            select item).ToList()
                        };
            // Only the Development group is lifted to the front. The other groups keep their
            // first-appearance order through the stable sort. Here the source already starts with
            // Development, so the order is Development, Test, Staging, Production.
            return (from listItem in query
                    orderby listItem.StageType == $"{StageType.Development}" descending
                    select listItem).ToList();
        }

        /// <summary>
        /// Builds the login server choices grouped by stage, with the Development group first.
        /// Every call returns new lists.
        /// </summary>
        public static List<EnvironmentGroup> GetLoginEnvironmentGroup()
        {
            // There are five login entries in four groups, with sizes Development 2, Test 1,
            // Staging 1 and Production 1. These Links are typed separately from the login column
            // (index 1) of Defaults, so the two sources can hold different hosts for the same
            // stage. Changing one does not update the other.
            var loginServers = new List<Environment>
            {
                new Environment
                {
                    // Login Dev opens the Development group, so a caller that takes the first
                    // Environment of the first returned group gets this entry. Its Link is the
                    // same text as the login URL that Defaults holds for both Development and
                    // GraphQl.
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Login Dev",
                        Link = "https://login-dev.golfdev.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Login Release",
                        Link = "https://login-release.golfdev.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Test,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Login Test",
                        Link = "https://login-test.golfdev.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Staging,
                    ServerDetail = new ServerDetail
                    {
                        Name = $"Login Staging",
                        Link = "https://login-staging.webapps.example",
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Login Prod",
                        Link = "https://login.range.example",
                    }
                },
            };

            // Grouping keeps first-appearance order for both the groups and the items within them.
            var query = from listItem in loginServers
                        group listItem by listItem.StageType
                        into groupItem
                        select new EnvironmentGroup
                        {
                            // Enum ToString yields the member name, for example Development. The
                            // sort below builds its comparison text with
                            // $"{StageType.Development}", which also formats through ToString, so
                            // both sides produce the same string. The == comparison on strings is
                            // ordinal and case-sensitive, so a caller matching labels by hand must
                            // use the exact member-name casing. The Environments list holds the
                            // same Environment objects as loginServers, not copies. Those objects
                            // are created fresh on each call.
                            StageType = groupItem.Key.ToString(),
                            Environments = (from item in groupItem
                                            select item).ToList()
                        };
            // Development is lifted first, and the rest follow in source order: Development, Test,
            // Staging, Production.
            return (from listItem in query
                    orderby listItem.StageType == $"{StageType.Development}" descending
                    select listItem).ToList();
        }

        /// <summary>
        /// Builds the render server choices grouped by stage. These Links include an API path and
        /// not only a host.
        /// </summary>
        public static List<EnvironmentGroup> GetRenderServerEnvironmentGroup()
        {
            // LocalSite is listed first here, but the sort below still puts Development ahead of
            // it.
            var renderServers = new List<Environment>
            {
                new Environment
                {
                    // This entry is first, so LocalSite is the first key the grouping step meets.
                    // The grouping yields LocalSite (1 entry), Development (2) and Production (2),
                    // and the sort keys for those groups are false, true and false. Both the local
                    // and the cloud dev Links end at /api. The Lab DK and venue Links reuse hosts
                    // from the site server list and add /renderserver/api, so these values can't
                    // be swapped with the plain site server Links.
                    StageType = StageType.LocalSite,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Local RenderServer",
                        Link = "https://localrenderserver.range.example/api",
                    }
                },
                new Environment
                {
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Lab DK Dev RenderServer",
                        Link = "https://lab-dk-001.relay.range.example/renderserver/api",
                    }
                },
                new Environment
                {
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Cloud Dev RenderServer",
                        Link = "https://dev-renderserver.range.example/api",
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 60 Renderserver",
                        Link = "https://venue60-az-us.relay.range.example/renderserver/api",
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = "Venue 55 Renderserver",
                        Link = "https://venue55-dk.relay.range.example/renderserver/api",
                    }
                },
            };

            // Groups appear in first-appearance order: LocalSite, Development, Production.
            var query = from listItem in renderServers
                        group listItem by listItem.StageType
                        into groupItem
                        select new EnvironmentGroup
                        {
                            // The query is deferred. This projection runs only when the ToList
                            // after the sort enumerates it, and that is the point where the groups
                            // and their lists are created. Each group's Environments keeps source
                            // order, so the Production group lists Venue 60 before Venue 55 even
                            // though 55 is the smaller number. Because the key is a single bool
                            // per group, the sort compares labels only against the Development
                            // name. It does not order the other groups alphabetically or by enum
                            // value.
                            StageType = groupItem.Key.ToString(),
                            Environments = (from item in groupItem
                                            select item).ToList()
                        };
            // This sorts on Development rather than LocalSite, unlike the site list. The LocalSite
            // entry comes first in the source, but this step places it after Development. The
            // result is Development, LocalSite, Production.
            return (from listItem in query
                    orderby listItem.StageType == $"{StageType.Development}" descending
                    select listItem).ToList();
        }

        /// <summary>
        /// Builds the web portal choices grouped by stage, with the Development group first. Every
        /// call returns new lists.
        /// </summary>
        public static List<EnvironmentGroup> GetGolfPortalEnvironmentGroup()
        {
            // The staging Link here ends with a slash and the others do not, so code that joins
            // paths onto these Links sees both forms.
            var golfPortals = new List<Environment>
            {
                new Environment
                {
                    // This entry's Link is the same text as the portal URL (index 2) that Defaults
                    // holds for Development and GraphQl. There are four entries in three groups:
                    // Development 2, Staging 1 and Production 1. The API and login builders
                    // produce a group labelled Test, but this one doesn't. A caller that looks up
                    // a group by the Test label gets a match from those lists and none from this
                    // one.
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "golf-portal-dev",
                        Link = "https://golf-portal-dev.golfdev.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Development,
                    ServerDetail = new ServerDetail
                    {
                        Name = "golf-portal-release",
                        Link = "https://golf-portal-release.golfdev.example"
                    }
                },
                new Environment
                {
                    StageType = StageType.Staging,
                    ServerDetail = new ServerDetail
                    {
                        Name = "dr-cloud-web-staging",
                        Link = "https://dr-cloud-web-staging.webapps.example/"
                    }
                },
                new Environment
                {
                    StageType = StageType.Production,
                    ServerDetail = new ServerDetail
                    {
                        Name = $"Production",
                        Link = "https://range.example"
                    }
                },
            };

            // Groups appear in first-appearance order: Development, Staging, Production.
            var query = from listItem in golfPortals
                        group listItem by listItem.StageType
                        into groupItem
                        select new EnvironmentGroup
                        {
                            // The sort keys here come out as true, false and false for
                            // Development, Staging and Production. Those keys are already in
                            // descending order, so the stable sort returns the grouping order
                            // unchanged. The sort only changes the result when a Development entry
                            // is not the first entry in golfPortals. For example, if the Staging
                            // entry were listed first, the grouping would give Staging,
                            // Development, Production, and the sort would restore Development,
                            // Staging, Production.
                            StageType = groupItem.Key.ToString(),
                            Environments = (from item in groupItem
                                            select item).ToList()
                        };
            // Development is lifted first, then Staging and then Production in source order. This
            // list has no Test group.
            return (from listItem in query
                    orderby listItem.StageType == $"{StageType.Development}" descending
                    select listItem).ToList();
        }
    }
}
