/*
 * Quest configuration read from JSON: the quest definitions and a rating-keyed table map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Questing
{

public sealed class QuestData
{
	[JsonProperty]
	public List<QuestDefinition> quests;
	[JsonProperty]
	public Dictionary<string,Dictionary<QuestRatingType,string>> tableMap;
}
}
