using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Networking;
using Unity;

namespace QuestSys.Transport
{
    /// <summary>
    /// Server's responce with requested additional quest data for a player
    /// </summary>
    public class AdditionalQuestSystemDataMessage : MessageBase
    {
        //Which client should get the data
        public int connId;
        //List of key values for taskDependencies
        public TaskDependencyValueMessage[] completeDependencyValues;
        //List of completion counters for taskDependencies
        public DependencyCompletionCounterMessage[] dependencyCompletionCounters;
        //Current running time limited tasks degrading
        public TimeLimitedTaskDataMessage[] timeLimitedTasks;
        //Periodic quests completion
        public PeriodicQuestMessage[] periodicQuests;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)connId);
            GeneratedNetworkCode._WriteArrayTaskDependencyValueMessage_None(writer, completeDependencyValues);
            GeneratedNetworkCode._WriteArrayDependencyCompletionCounterMessage_None(writer, dependencyCompletionCounters);
            GeneratedNetworkCode._WriteArrayTimeLimitedTaskDataMessage_None(writer, timeLimitedTasks);
            GeneratedNetworkCode._WriteArrayPeriodicQuestMessage_None(writer, periodicQuests);
        }

        public override void Deserialize(NetworkReader reader)
        {
            connId = (int)reader.ReadPackedUInt32();
            completeDependencyValues = GeneratedNetworkCode._ReadArrayTaskDependencyValueMessage_None(reader);
            dependencyCompletionCounters = GeneratedNetworkCode._ReadArrayDependencyCompletionCounterMessage_None(reader);
            timeLimitedTasks = GeneratedNetworkCode._ReadArrayTimeLimitedTaskDataMessage_None(reader);
            periodicQuests = GeneratedNetworkCode._ReadArrayPeriodicQuestMessage_None(reader);
        }
    }

    //Dependency value for save purpose
    public class TaskDependencyValueMessage
    {
        public string taskId;
        //Eg CastedSpells:Healing = 2
        public string dependencyValue;
    }

    public class DependencyCompletionCounterMessage
    {
        public string taskId;
        //How many times this task was completed
        public ushort timesCompleted;
    }

    public class TimeLimitedTaskDataMessage
    {
        public string taskId;
        //Time stamp of the time object was created 
        public uint timeStamp;
        //How many in-game days are passed since time stamp
        public ushort daysPassed;
    }

    public class PeriodicQuestMessage
    {
        public string questId;
        //How many in-game days are passed since time stamp
        public ushort daysPassed;
    }

    /// <summary>
    /// Describes a quest dependency value type and it's dependency value
    /// </summary>
    public class DependencyMessage : MessageBase
    {
        /// <summary>
        /// Identifies the client the dependency update belongs to.
        /// </summary>
        public int connId;

        /// <summary>
        /// typeId selects how value is interpreted; both travel as text.
        /// </summary>
        public string typeId;
        public string value;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)connId);
            writer.Write(typeId);
            writer.Write(value);
        }

        public override void Deserialize(NetworkReader reader)
        {
            connId = (int)reader.ReadPackedUInt32();
            typeId = reader.ReadString();
            value = reader.ReadString();
        }
    }
}
