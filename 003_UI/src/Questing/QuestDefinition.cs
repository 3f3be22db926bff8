/*
 * One quest's configuration read from JSON, exposed through read-only properties over the public
 * fields.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Questing
{

public class QuestDefinition
{
	[JsonProperty]
	public string id;
	[JsonProperty]
	public QuestType type;
	[JsonProperty]
	public int minimumLevel;
	[JsonProperty]
	public int maximumLevel;
	[JsonProperty]
	public string translationKey;
	[JsonProperty]
	public List<Dictionary<QuestRatingType,int>> difficulty;
	[JsonProperty]
	public List<string> restrictions;

	public QuestType Type { get { return this.type; } }
	public int MinimumLevel { get { return this.minimumLevel; } }
	public int MaximumLevel { get { return this.maximumLevel; } }
	public string TranslationKey { get { return translationKey; } }
	public List<Dictionary<QuestRatingType,int>> Difficulty { get { return difficulty; } }
	public List<string> Restrictions { get { return restrictions; } }
}
}
