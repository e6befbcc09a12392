/*
 * Builds the Quest objects from the QuestList XML text asset in Resources. Each Quest element
 * becomes a Quest, or a PeriodicQuest when timeRefresh is positive. Each element child of a Quest
 * becomes a Task, or a TimeLimitedTask when timeCompletion is positive, along with its reward and
 * a back-reference to the quest. Every task must have exactly one activation dependency and one
 * completion dependency, otherwise a FormatException aborts the whole parse. BringRandom
 * dependencies also collect reward item ids, grouped by category and then by tier.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using QuestSys;

public class QuestParse: Singleton<QuestParse>
{
    /// <summary>
    /// A Resources path, given without a file extension.
    /// </summary>
    const string pathFile = "Data/QuestList";

    private List<Quest> dangerousQuestList = new List<Quest>();

    public List<Quest> Parse()
    {
        TextAsset listTextAsset = Resources.Load<TextAsset>( pathFile );
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external entities and DTDs are not fetched, so only the asset text is
        // read.
        xmlDoc.XmlResolver = null;
        // Assigning InnerXml parses the text, and malformed XML throws at this point.
        xmlDoc.InnerXml = listTextAsset.text;
        
        // Matches Quest elements at any depth, not only the root's children.
        XmlNodeList xmlQuests = xmlDoc.GetElementsByTagName( "Quest" );

        List<Quest> quests = new List<Quest>();
        foreach( XmlNode questNode in xmlQuests )
        {
            Quest l_Quest = ParseQuest(questNode);

            List<Task> tasks = new List<Task>();
            // Every element child of a Quest element is parsed as a task; comments are skipped.
            foreach( XmlNode taskNode in questNode.ChildNodes )
            {
                if (taskNode.NodeType != XmlNodeType.Element)
                    continue;
                Task l_Task = ParseTask(taskNode);
                // The reward is read from the same task node.
                l_Task.Reward = RewardFabric.GetRewardObject(taskNode);
			    l_Task.quest = l_Quest;

			    tasks.Add( l_Task );
            }

		    l_Quest.tasks = tasks;
            quests.Add( l_Quest );

        }

        return quests;
    }

    private Quest ParseQuest(XmlNode questNode)
    {
        // A value of zero or less gives a plain Quest. For example, timeRefresh="3600" gives
        // PeriodicQuest(3600).
        int l_TimeRefreshSeconds = questNode.Attributes["timeRefresh"].TryParseIntAttribute();
        Quest l_Quest = l_TimeRefreshSeconds <= 0 ? new Quest() : new PeriodicQuest(l_TimeRefreshSeconds);
        // The XmlAttributeCollection indexer returns null for a missing attribute, so a Quest
        // without id throws here.
        l_Quest.id = questNode.Attributes["id"].Value;
        l_Quest.secondary = questNode.Attributes["secondary"].TryParseBoolAttribute();

        return l_Quest;
    }

    private Task ParseTask(XmlNode taskNode)
    {
        int l_TimeCompletion = taskNode.Attributes["timeCompletion"].TryParseIntAttribute();
        Task l_Task = l_TimeCompletion <= 0 ? new Task() : (Task)new TimeLimitedTask(l_TimeCompletion);
        l_Task.Id = taskNode.Attributes["id"].Value;
        l_Task.isDangerous = taskNode.Attributes["once"].TryParseBoolAttribute();
        l_Task.timer = taskNode.Attributes["timer"].TryParseFloatAttribute();

        TryParseDependencies(taskNode, l_Task);

        return l_Task;
    }

    private void TryParseDependencies(XmlNode taskNode, Task l_Task)
    {
        // Reads the first ActiveDependency child element. Having zero or several dependency
        // children is rejected; for example, two children throw FormatException.
        List<TaskDependency> activTandformList = ParseDependencies(taskNode["ActiveDependency"].ChildNodes);
        if(activTandformList.Count > 1)
        {
            throw new FormatException("QuestList: task contains more than one activation dependency, which is not supported now");
        }
        if (activTandformList.Count == 0)
        {
            throw new FormatException("QuestList: task contains no activation dependencies, which is not supported now");
        }
        ((ISerializedTask)l_Task).ActivationDependency = activTandformList[0];

        List<TaskDependency> compleTandformList = ParseDependencies(taskNode["CompleteDependency"].ChildNodes);
        if(compleTandformList.Count > 1)
        {
            throw new FormatException("QuestList: task contains more than one complete dependency, which is not supported now");
        }
        if(compleTandformList.Count == 0)
        {
            throw new FormatException("QuestList: task contains no complete dependencies, which is not supported now");
        }
        ((ISerializedTask)l_Task).CompleteDependency = compleTandformList[0];
    }

    public List<Quest> GetDangerousQuests()
    {
        return dangerousQuestList;
    }

    private List<TaskDependency> ParseDependencies(XmlNodeList childNodes)
    {
        List<TaskDependency> dependencies = new List<TaskDependency>();
        foreach(XmlNode dependency in childNodes)
        {
            // Only comment nodes are skipped; every other child node is passed to ParseDependency.
            if (dependency.NodeType == XmlNodeType.Comment)
            { 
                continue;
            }
            dependencies.Add(ParseDependency(dependency));
        }
        return dependencies;
    }

    private TaskDependency ParseDependency(XmlNode dependency)
    {
        // NONE is passed as the fallback type.
        TaskDependency.DependencyType type = dependency.Attributes["type"].TryParseEnum(TaskDependency.DependencyType.NONE);
        // A missing value attribute becomes the empty string.
        string dependencyValue = dependency.Attributes["value"] != null ? dependency.Attributes["value"].Value : string.Empty;
        SortedList<string, Dictionary<ushort, List<string>>> RewardCategories = new SortedList<string, Dictionary<ushort, List<string>>>();
        int counterMax = dependency.Attributes["counterMax"].TryParseIntAttribute();

        if(type == TaskDependency.DependencyType.BringRandom)
        {
            ParseRandomDependencyArrays(dependency.ChildNodes, RewardCategories);
        }

        // Only BringRandom gets a RandomTaskDependency built from the categories. All other types
        // use the value attribute and ignore child elements.
        TaskDependency result = (type != TaskDependency.DependencyType.BringRandom) ?
                        new TaskDependency(type, dependencyValue) :
                        new RandomTaskDependency(type, RewardCategories);
        // Values of 1 or less become 1. For example, counterMax="5" requires five completions.
        result.TimesToComplete = counterMax <= 1 ? 1 : counterMax;

        return result;
    }

    private void ParseRandomDependencyArrays(XmlNodeList childNodes, SortedList<string, Dictionary<ushort, List<string>>> RewardCategories)
    {
        foreach (XmlNode category in childNodes)
        {
            if (category.NodeType == XmlNodeType.Comment)
            {
                continue;
            }
            // Only children named "items" (any letter case) are read; any other name is ignored.
            switch (category.Name.ToLower())
            {
                case "items":
                    foreach (XmlNode itemType in category.ChildNodes)
                    {
                        // Inside items only "category" children count. Their type attribute names
                        // the category, and empty or repeated names are logged and skipped, so the
                        // first one wins.
                        if(itemType.Name.ToLower() != "category")
                        {
                            continue;
                        }

                        string name = itemType.Attributes["type"].Value;

                        if(string.IsNullOrEmpty(name))
                        {
                            Debug.LogError("Empty category in xml");
                            continue;
                        }

                        if(RewardCategories.ContainsKey(name))
                        {
                            Debug.LogError("Duplicate categories in xml");
                            continue;
                        }

                        RewardCategories.Add(name, ParseRewardItemsListToDictionary(itemType.ChildNodes));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Groups item ids by tier. For example, items a (tier 1), b (tier 1) and c (tier 2) give {1:
    /// [a, b], 2: [c]}. A category with no child nodes maps to null rather than to an empty
    /// dictionary.
    /// </summary>
    private Dictionary<ushort, List<string>> ParseRewardItemsListToDictionary(XmlNodeList elements)
    {
        if (elements.Count == 0)
        {
            return null;
        }

        Dictionary<ushort, List<string>> result = new Dictionary<ushort, List<string>>();
        foreach (XmlNode item in elements)
        { 
            if (item.NodeType != XmlNodeType.Element)
                continue;
            string val = item.Attributes["id"].Value;
            ushort tier = item.Attributes["tier"].TryParseUshortAttribute();;
            // Items with an empty id are left out.
            if (!string.IsNullOrEmpty(val) && tier >= 0)
            {
                if (!result.ContainsKey(tier))
                {
                    result.Add(tier, new List<string>());
                }
                result[tier].Add(val);
            }
        }
        return result;
    }
}
