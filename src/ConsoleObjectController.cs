/*
 * Runs an in-game developer console. A submitted line is added to a log kept on ConsoleController.
 * If the user typed it, the line is split on spaces and dispatched to the first registered command
 * whose name matches the first word. Awake builds the command list, and the DebugCommand
 * constructor installs itself as Unity's log handler, so chosen log levels are echoed into the
 * console until OnDestroy restores the previous handler. Input handling clamps line length and
 * restores or submits text on Escape or Enter, while Update walks the shared command history with
 * the arrow keys whenever a global text-input flag is set. Each nested command reads its arguments
 * from the split words and acts on game singletons, the local player or the world, and the
 * dispatcher catches and prints any exception a command throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Pathfinding;
using WildMap;

public class ConsoleObjectController : MonoBehaviour {

//Public variables for communicating with ConsoleController and other necessary gameobjects
    [HideInInspector]
    public ConsoleController consoleController;

    [SerializeField]
    private InputField consoleInput;
    public Text consoleText;
    [SerializeField]
    private RectTransform consoleTextRect;

//Private variables
    private int curConsoleCommandHistoryID = 0;
    /// <summary>
    /// Text the field held when editing last ended without Enter or Escape, or the history entry
    /// last recalled. Escape puts this text back into the field.
    /// </summary>
    private string curConsoleInputText = string.Empty;
    /// <summary>
    /// Text that was being typed before the first Up press left the end of the history. Down
    /// restores it on reaching the end again.
    /// </summary>
    private string savedConsoleInputText = string.Empty;

    /// <summary>
    /// True while the too-many-characters cooldown runs, so the warning is printed at most once per
    /// cooldown.
    /// </summary>
    private bool tooManyCharactersActive = false;

    /// <summary>
    /// Registered commands in Awake order. Lookup takes the first one whose Name matches, and help
    /// lists them in this order.
    /// </summary>
    private List<ConsoleCommand> commands;

    /// <summary>
    /// Building the list also runs the DebugCommand constructor, which installs that command as
    /// Unity's log handler from this point on. Every command gets this controller to print through.
    /// </summary>
    private void Awake() {
        commands = new List<ConsoleCommand>()
        {
            new BlizzardCommand(this),
            new CctCommand(this),
            new ChangedCommand(this),
            new CompleteTaskCommand(this),
            new CounterCommand(this),
            new CreatureCommand(this),
            new CweCommand(this),
            new DebugCommand(this),
            new EffectCommand(this),
            new EndCommand(this),
            new ExperienceCommand(this),
            new FpsCommand(this),
            new GodCommand(this),
            new HelpCommand(this),
            new HideCommand(this),
            new InfoCommand(this),
            new ItemCommand(this),
            new KillCommand(this),
            new MapCommand(this),
            new PoolCommand(this),
            new QuestItemCommand(this),
            new RegenCommand(this),
            new RespawnCommand(this),
            new ResurrectCommand(this),
            new ReturnCommand(this),
            new SaveCommand(this),
            new ShowCommand(this),
            new SkillCommand(this),
            new SpeechCommand(this),
            new StatCommand(this),
            new SyncCheckCommand(this),
            new TeleportCommand(this),
            new ThinkCommand(this),
            new TileCommand(this),
            new TimeCommand(this),
            new TimescaleCommand(this),
            new WoodstoneCommand(this),
            new ToggleAiGraphCommand(this),
            new TogglerCommand(this),
            new AiGraphResolutionCommand(this),
        };
    }

    /// <summary>
    /// Hands logging back to the handler that DebugCommand replaced. First() finds it because the
    /// list built in Awake always holds one DebugCommand.
    /// </summary>
    private void OnDestroy() {
        commands.OfType<DebugCommand>().First().Restore();
    }

    //Activates the console input when the objects is first active and the game is running
    void Start() {
        consoleInput.ActivateInputField();
    }

#region InputField Methods

    /// <summary>
    /// Prints the warning with fromConsole false, so it is neither added to history nor run as a
    /// command. The flag clears after waiting on YieldContainer.Get(1f), so further overlong input
    /// during that wait prints nothing more.
    /// </summary>
    private IEnumerator TooManyCharactersCooldown() {
        tooManyCharactersActive = true;
        AddConsoleMessage("<i>* " + "Message:TooManyCharacters".T() + "</i>", false);
        yield return YieldContainer.Get(1f);
        tooManyCharactersActive = false;
    }

    /// <summary>
    /// Runs as the field's text changes and cuts input over 200 characters down to its first 200; a
    /// 250-character paste keeps characters 0 to 199. If this runs again for the shortened text,
    /// 200 is not over the limit, so nothing repeats.
    /// </summary>
    public void ConsoleOnInput(string _text) {
        if (_text.Length > 200) {
            consoleInput.text = _text.Substring(0, 200);
            if (!tooManyCharactersActive) {
                StartCoroutine(TooManyCharactersCooldown());
            }
        }
    }

    //Executes when a user presses a key from inputting text and passes the text when [Enter] is pressed
    public void ConsoleInputEnd(string _text) {
        // The key that ended editing is read from the keys held at this moment. Escape discards
        // edits made since the last saved text and deselects the field one frame later.
        if (Input.GetKey(KeyCode.Escape)) {
            consoleInput.text = curConsoleInputText;
            StartCoroutine(InputDeselectDelay());
        } else if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter)) {
            // Enter trims the line, clears both the field and the saved text, and runs the line
            // only if it is non-empty. The field is reactivated so the next command can be typed
            // straight away.
            _text = _text.Trim();
            consoleInput.text = string.Empty;
            curConsoleInputText = string.Empty;
            if (_text != string.Empty) {
                AddConsoleMessage(_text);
            }
            consoleInput.ActivateInputField();
        } else {
            // Ending the edit any other way, such as clicking away, keeps the current text so that
            // a later Escape restores it.
            curConsoleInputText = consoleInput.text;
        }
    }

    public void OnInputSelect() {
        // Update reads this global flag to decide whether the arrow keys walk the history or Enter
        // focuses the field.
        GUICanvasSoul.Instance.textInput = true;
    }

    public void OnInputDeselect() {
        GUICanvasSoul.Instance.textInput = false;
    }

    //When a key is pressed this function will wait until tne next frame and deselect the text field. This fixes the bug where the input key also appears in the text field.
    private IEnumerator InputDeselectDelay() {
        yield return new WaitForEndOfFrame();
        EventSystem.current.SetSelectedGameObject(null);
    }
#endregion

    //Sets the entire text log to the text field and sets the history ID to the latest command on the list
    public void SetHistoryLog(string _log) {
        // Shows a log kept on ConsoleController and moves the history cursor past the newest
        // entry, so the next Up recalls the latest command.
        consoleText.text = _log;
        curConsoleCommandHistoryID = consoleController.ConsoleCommandHistory.Count;
    }

    /// <summary>
    /// Appends one line to the shared log and keeps the log at 5000 characters or fewer. Whole
    /// lines are dropped from the start, oldest first; a last line longer than that is kept whole.
    /// </summary>
    private void Print(string message) {
        // The separator is added only when the log already has text, so the log never starts with
        // a blank line.
        if (consoleController.ConsoleLog != string.Empty) {
            consoleController.ConsoleLog += "\n";
        }
        consoleController.ConsoleLog += message;
        // Example: a 4990-character log plus a 20-character message becomes 5011 characters, so
        // whole lines are cut from the front until the length is 5000 or less. A log with no
        // newline left is kept as it is, however long.
        while (consoleController.ConsoleLog.Length > 5000) {
            int temp = consoleController.ConsoleLog.IndexOf("\n");
            if (temp < 0) break;
            consoleController.ConsoleLog = consoleController.ConsoleLog.Substring(temp + 1);
        }
        // When consoleText is null, only the stored log changes.
        if (consoleText != null) {
            consoleText.text = consoleController.ConsoleLog;
        }
    }

    //Adds a string of text to the console log; text entered through the console is also executed as a command.
    public void AddConsoleMessage(string _text, bool fromConsole = true) {
        // Every message goes into the log, but only console-typed ones enter the history and are
        // dispatched.
        Print(_text);
        if (fromConsole) {
            // The history cursor moves past the new entry, so Up recalls this command next.
            consoleController.ConsoleCommandHistory.Add(_text);
            curConsoleCommandHistoryID = consoleController.ConsoleCommandHistory.Count;

            // Splitting on single spaces keeps empty entries: "item  Wood" gives ["item", "",
            // "Wood"], so a command reading param[1] gets an empty string there.
            var param = _text.Split(new string[] { " " }, StringSplitOptions.None);

            // Matching is case-sensitive and uses Name, the first word of each Description, so
            // typing "tgm" runs GodCommand.
            ConsoleCommand command = commands.FirstOrDefault(c => c.Name == param[0]);

            if (command != null) {
                // Commands index param without checking its length and parse numbers directly, so
                // missing or malformed arguments throw here and are printed instead of
                // propagating. Debug.LogException also reaches DebugCommand's handler, so when
                // exception logging is enabled the exception is printed a second time.
                try {
                    command.Perform(param);
                } catch (Exception ex) {
                    Print("Exception thrown while trying to perform command:\n" + ex.Message);
                    Debug.LogException(ex);
                }
            } else {
                Print("<i>* Incorrect command, try \"help\" to get the list of commands</i>");
            }
        }
    }

    //Scroll through history log

    void Update() {
        // Up is taken only while the cursor is above 0, and Down only while it is below Count,
        // which keeps the index inside the history list.
        if (GUICanvasSoul.Instance.textInput) {
            if (Input.GetKeyDown(KeyCode.UpArrow) && curConsoleCommandHistoryID > 0) {
                // Leaving the end of the history saves what was being typed. Example: with history
                // [a, b] and the cursor at 2, Up saves the typed text and shows b, Up shows a,
                // Down shows b, and Down returns to 2 and restores the typed text.
                if (curConsoleCommandHistoryID == consoleController.ConsoleCommandHistory.Count) {
                    savedConsoleInputText = consoleInput.text;
                }
                curConsoleCommandHistoryID--;
                consoleInput.text = curConsoleInputText = consoleController.ConsoleCommandHistory[curConsoleCommandHistoryID];
                // The caret goes to the end and the focus goes to 0, which leaves the whole
                // recalled line selected.
                consoleInput.caretPosition = consoleInput.text.Length;
                consoleInput.selectionFocusPosition = 0;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow) && curConsoleCommandHistoryID < consoleController.ConsoleCommandHistory.Count) {
                curConsoleCommandHistoryID++;
                if (curConsoleCommandHistoryID == consoleController.ConsoleCommandHistory.Count) {
                    consoleInput.text = curConsoleInputText = savedConsoleInputText;
                }
                else {
                    consoleInput.text = curConsoleInputText = consoleController.ConsoleCommandHistory[curConsoleCommandHistoryID];
                }
                consoleInput.caretPosition = consoleInput.text.Length;
                consoleInput.selectionFocusPosition = 0;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
            // While the field is not focused, Enter focuses it instead of submitting anything.
            consoleInput.Select();
        }
    }

#region Commands

    /// <summary>
    /// Base for every console command. Description is both the help line and the source of Name, so
    /// changing a Description's first word changes what the user must type.
    /// </summary>
    private abstract class ConsoleCommand {
        protected readonly ConsoleObjectController console;
        public abstract string Description { get; }

        /// <summary>
        /// Example: "effect &lt;add|finish&gt; &lt;id&gt; - ..." gives the Name "effect". The value
        /// is recomputed on every read.
        /// </summary>
        public string Name { get { return Description.Split(' ')[0]; } }

        public ConsoleCommand(ConsoleObjectController console) {
            this.console = console;
        }

        public abstract void Perform(string[] param);
    }

    /// <summary>
    /// Also serves as Unity's log handler. Each log is printed into the console when its level is
    /// enabled here, and is always passed on to the handler that was active when this command was
    /// built.
    /// </summary>
    private class DebugCommand : ConsoleCommand, ILogHandler {

        /// <summary>
        /// The handler in place when this command was constructed; every log is forwarded to it.
        /// </summary>
        private readonly ILogHandler defaultLogHandler;
        /// <summary>
        /// Holds one switch per LogType value, and all start disabled, so nothing is echoed until
        /// the user enables a level. The handler methods index it with whatever LogType they
        /// receive, so every level needs an entry.
        /// </summary>
        private Dictionary<LogType, bool> logLevelStatus = new Dictionary<LogType, bool> {
            {LogType.Error, false },
            {LogType.Assert, false },
            {LogType.Warning, false },
            {LogType.Log, false },
            {LogType.Exception, false }
        };

        public DebugCommand(ConsoleObjectController console) : base(console) {
            defaultLogHandler = Debug.unityLogger.logHandler;
            Debug.unityLogger.logHandler = this;
        }

        /// <summary>
        /// Puts the previous handler back when the console closes, unless another took over since.
        /// </summary>
        public void Restore() {
            if (Debug.unityLogger.logHandler == this)
                Debug.unityLogger.logHandler = defaultLogHandler;
        }

        public override string Description {
            get { return "debug [log|warning|assert|error|exception] - toggles logs of selected level in this console"; }
        }

        /// <summary>
        /// Maps a typed level word to a LogType. An unknown word throws, and AddConsoleMessage
        /// catches and prints the error.
        /// </summary>
        LogType ParseType(string type) {
            switch (type) {
            case "log":
                return LogType.Log;
            case "warning":
                return LogType.Warning;
            case "assert":
                return LogType.Assert;
            case "error":
                return LogType.Error;
            case "exception":
                return LogType.Exception;
            default:
                throw new ArgumentException("Unknown log type: " + type);
            }
        }

        /// <summary>
        /// The inverse of ParseType, used to label each level in the status listing.
        /// </summary>
        static string TypeToString(LogType type) {
            switch (type) {
            case LogType.Log:
                return "log";
            case LogType.Warning:
                return "warning";
            case LogType.Assert:
                return "assert";
            case LogType.Error:
                return "error";
            case LogType.Exception:
                return "exception";
            default:
                throw new ArgumentException("Unknown log type: " + type);
            }
        }

        public override void Perform(string[] param) {
            if (param.Length > 1) {
                switch (param[1]) {
                case "all":
                    // The keys are copied with ToList before assigning, so the dictionary is not
                    // modified while its key collection is being enumerated.
                    foreach (var item in logLevelStatus.Keys.ToList()) {
                        logLevelStatus[item] = true;
                    }
                    break;
                case "none":
                    foreach (var item in logLevelStatus.Keys.ToList()) {
                        logLevelStatus[item] = false;
                    }
                    break;
                default:
                    // A single level flips each time; "debug warning" run twice turns warnings on
                    // and then off.
                    var type = ParseType(param[1]);
                    logLevelStatus[type] = !logLevelStatus[type];
                    break;
                }
            }
            // The status of all five levels is printed after any change, and also when the command
            // is run with no argument.
            foreach (var item in logLevelStatus) {
                console.Print(TypeToString(item.Key) + " : " + (item.Value ? "enabled" : "disabled"));
            }
        }

        /// <summary>
        /// Printing happens before forwarding. Print does not log, so echoing cannot loop back into
        /// this handler.
        /// </summary>
        void ILogHandler.LogException(Exception exception, UnityEngine.Object context) {
            if (logLevelStatus[LogType.Exception]) {
                console.Print(exception.ToString());
            }
            if (defaultLogHandler != null) {
                defaultLogHandler.LogException(exception, context);
            }
        }

        void ILogHandler.LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args) {
            if (logLevelStatus[logType]) {
                // The message is formatted here for the console, while the default handler still
                // receives the raw format and args.
                console.Print(string.Format(format, args));
            }
            if (defaultLogHandler != null) {
                defaultLogHandler.LogFormat(logType, context, format, args);
            }
        }
    }

    private class EffectCommand : ConsoleCommand {
        public EffectCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "effect <add|finish> <id> - add or finish effect <id>"; }
        }

        /// <summary>
        /// The word "finish" in param[1] finishes the effect with id param[2]; any other word adds
        /// it.
        /// </summary>
        public override void Perform(string[] param) {
            // A missing param[1] or param[2] throws IndexOutOfRangeException, which the dispatcher
            // reports.
            Player player = Player.local;
            if (param[1] == "finish") {
                player.FinishEffect(param[2], true);
            } else {
                player.AddEffect(param[2], true);
            }
        }
    }

    private class ItemCommand : ConsoleCommand {
        public ItemCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "item <id> - add item <id>"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            PlayerInventory inventory = player.inventory;

            // The count starts at the item's max, and an optional integer third word overrides it.
            // "item Wood 5" adds 5, while "item Wood x" adds the max because the parse fails.
            Item item = new Item(param[1], 1);
            item.count = item.max;
            int count;
            if (param.Length > 2 && int.TryParse(param[2], out count)) {
                item.count = count;
            }

            inventory.Add(item);
        }
    }

    private class WoodstoneCommand : ConsoleCommand {
        public WoodstoneCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "woodstone - add 240 wood and 240 stone"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            PlayerInventory inventory = player.inventory;
            
            inventory.Add(new Item("Wood", 240));
            inventory.Add(new Item("Stone", 240));
        }
    }

    private class QuestItemCommand : ConsoleCommand {
        public QuestItemCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "questitem <id> - add quest item <id>"; }
        }

        public override void Perform(string[] param) {
            // The item is built with count 1 and handed to the quest system, not to the inventory.
            Singleton<QuestSystem>.GetInstance().AddQuestItem(new Item(param[1], 1));
        }
    }

    private class ExperienceCommand : ConsoleCommand {
        public ExperienceCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "experience <value> - add <value> to all experience"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            // The same amount goes to every experience entry. The value is parsed on each pass, so
            // a bad number throws before the first entry changes, and with no entries nothing is
            // parsed.
            foreach (Experience xp in player.experiences.Values) {
                xp.value += float.Parse(param[1]);
            }
        }
    }

    private class TeleportCommand : ConsoleCommand {
        public TeleportCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "teleport <di> <dj> - move the player to <di> <dj> tiles from current position"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            PlayerInventory inventory = player.inventory;

            // Offsets are in tiles. "teleport 2 -1" adds Tile.size * (2, 20, -1) to the
            // inventory's transform position, which also raises it by 20 tile sizes before
            // AIGrid.Ground is called.
            int di = int.Parse(param[1]);
            int dj = int.Parse(param[2]);
            inventory.transform.position += Tile.size * new Vector3(di, 20, dj);
            AIGrid.Ground();
        }
    }

    private class TileCommand : ConsoleCommand {
        public TileCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "tile <id> - move the player to tile <id>"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            int i, j;
            string id = param[1];
            // The player is placed a third of a tile into the found cell and 20 tile sizes up.
            // With cell 4:7 and a Tile.size of 10, the position is about (43.3, 200, 73.3).
            if (TryFindCoordinates(id, out i, out j)) {
                console.Print("Tile " + id + " found at " + i + ":" + j);
                player.transform.position = Tile.size * new Vector3(i + 1.0f / 3.0f, 20, j + 1.0f / 3.0f);
                AIGrid.Ground();
            } else {
                console.Print("Tile " + id + " not found");
            }
        }

        /// <summary>
        /// Scans the whole world, x first and then y, and returns the first tile whose id matches.
        /// Empty cells are skipped. x and y are Width and Height when nothing is found.
        /// </summary>
        bool TryFindCoordinates(string id, out int x, out int y) {
            x = y = 0;
            World world = World.current;
            for (; x < world.Width; x++) {
                for (y = 0; y < world.Height; y++) {
                    // The null-conditional skips empty cells: a null tile yields null, which never
                    // equals the id taken from the split words.
                    if (world[new Index(x, y)]?.id == id) {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    private class CreatureCommand : ConsoleCommand {
        public CreatureCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "creature <id> [count=1] - add [count] <id> creatures around the player"
                + "  creature <pathf> [value]"; }
        }

        public override void Perform(string[] param) {
            // The word "pathf" is reserved. It sets the static AIWalker.findingTime and prints the
            // value instead of spawning a creature with that id.
            if (param[1] == "pathf") {
                var val = float.Parse(param[2]);
                AIWalker.findingTime = val;
                console.Print(string.Format("<i>Current path update frequency: {0}.</i>", val));
            } else {
                string id = param[1];
                Player player = Player.local;
                // The count defaults to 1. A zero or negative count spawns nothing, and a
                // non-integer throws.
                int count = param.Length > 2 ? int.Parse(param[2]) : 1;
                for (int n = 0; n < count; ++n) {
                    Vector3 position = player.transform.position.Random(5);
                    // Constructing ObjectData is the whole spawn step here; the new object is not
                    // kept.
                    new ObjectData(id, position, Vector3.zero);
                }
            }
        }
    }

    private class KillCommand : ConsoleCommand {
        public KillCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "kill <all|id> - kill all or <id> creatures around the player"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            string id = param[1];
            // When the player is already dead, "me" is no longer special and only matches
            // creatures whose id is "me".
            if (id == "me" && !player.isDead) {
                player.Die();
                return;
            }
            // Scans the active Creature objects in the loaded scenes and skips dead ones, so Die
            // runs only on living creatures.
            Creature[] creatures = FindObjectsOfType<Creature>();
            foreach (Creature creature in creatures) {
                if (creature.isDead) {
                    continue;
                }
                if (id == "all" || creature.id == id) {
                    creature.Die();
                }
            }
        }
    }

    private class ShowCommand : ConsoleCommand {
        public ShowCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "show - shows the player to the creatures"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            PlayerInventory inventory = player.inventory;
            // Visibility works through the tag on the inventory object: "Player" here,
            // "HidedPlayer" in HideCommand.
            inventory.tag = "Player";
        }
    }

    private class HideCommand : ConsoleCommand {
        public HideCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "hide - hides the player from creatures"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            PlayerInventory inventory = player.inventory;
            inventory.tag = "HidedPlayer";
        }
    }

    private class SkillCommand : ConsoleCommand {
        public SkillCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "skill <all|clear|id> - learn all skills or clear learned or learn skill <id>"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            // "clear" and "all" are checked before the word is used as a skill id.
            if (param[1] == "clear") {
                player.ResetSkills();
                return;
            }
            if (param[1] == "all") {
                foreach (SkillTree tree in SkillSystem.instance.trees) {
                    foreach (SkillBranch branch in tree.branches) {
                        foreach (Skill skill in branch.skills) {
                            // AddSkill is called once for each skill that is unlearned or below
                            // its levels count, so one run makes a single call per such skill.
                            if (!player.learned.ContainsKey(skill) || player.learned[skill] < skill.levels) {
                                player.AddSkill(skill);
                            }
                        }
                    }
                }
                return;
            }
            player.AddSkill(param[1]);
        }
    }

    private class CweCommand : ConsoleCommand {
        public CweCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "cwe [clear] - does something to skills"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;

            // God mode is toggled on every run, so running the command twice switches it back.
            player.ToggleGodeMode();

            foreach (SkillTree tree in SkillSystem.instance.trees) {
                foreach (SkillBranch branch in tree.branches) {
                    foreach (Skill skill in branch.skills) {
                        // Unfinished skills are added with false as the second argument. With
                        // "clear", ResetSkills is called for each skill already at its levels
                        // count.
                        if (!player.learned.ContainsKey(skill) || player.learned[skill] < skill.levels) {
                            player.AddSkill(skill, false);
                        }
                        else if (param.Length > 1 && param[1] == "clear") {
                            player.ResetSkills();
                        }
                    }
                }
            }
        }
    }

    private class StatCommand : ConsoleCommand {
        public StatCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "stat <Health|Speed|Damage> <value> - add <value> to stat"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            // Stat.Type maps the typed name to the stat key. The parsed value is added to pure,
            // and then Changed is called.
            Stat stat = player.Get(Stat.Type(param[1]));
            stat.pure += float.Parse(param[2]);
            stat.Changed();
        }
    }

    private class GodCommand : ConsoleCommand {
        public GodCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "tgm - toggle God mode"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            // ToggleGodeMode returns the new state, with true meaning on. The command is typed as
            // "tgm" because its Name comes from the Description.
            if (player.ToggleGodeMode()) {
                console.Print("\n<i>* God mode on</i>");
            } else {
                console.Print("\n<i>* God mode off</i>");
            }
        }
    }

    private class HelpCommand : ConsoleCommand {
        public HelpCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "help - display this text"; }
        }

        public override void Perform(string[] param) {
            string helpString = "<b> * Commands:</b>";
            // All descriptions go into one Print call, so help is a single message, although the
            // 5000-character trim can still drop its lines one by one.
            foreach (var command in console.commands) {
                helpString += "\n* " + command.Description;
            }
            console.Print(helpString);
        }
    }

    private class RespawnCommand : ConsoleCommand {
        public RespawnCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "respawn - launch respawn on all tiles"; }
        }

        public override void Perform(string[] param) {
            World world = World.current;
            Respawner respawner = Respawner.Instance;
            // Exactly three words pick one tile by coordinates. Any other word count respawns
            // every tile, so "respawn 3" also respawns all tiles.
            if (param.Length == 3) {
                int x = int.Parse(param[1]);
                int y = int.Parse(param[2]);
                Index index = new Index(x, y);
                Tile tile = world[index];
                if (tile == null) {
                    // A null tile at those coordinates ends the command with a message.
                    console.Print("Couldn't find tile at " + index);
                    return;
                }
                console.Print("Respawning at tile " + tile.id + " at " + index);
                // The tile's coroutine runs on this console, so it stops if the console's
                // GameObject is destroyed or deactivated.
                console.StartCoroutine(tile.Respawn());
            } else {
                console.Print("Respawning at all tiles");
                respawner.DailyRespawn();
            }
        }
    }

    private class MapCommand : ConsoleCommand {
        public MapCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "map [isColor=false] - open all tiles of the map and can fill by colors"; }
        }

        public override void Perform(string[] param) {
            Player.local.AddSkill("Map", false);
            Singleton<MapController>.GetInstance().OpenAllTiles();
            // The colour flag is false unless a second word is given. bool.Parse accepts true or
            // false in any letter case and throws on anything else.
            Singleton<MapController>.GetInstance().SetColor((param.Length > 1) && bool.Parse(param[1]));
        }
    }

    private class CctCommand : ConsoleCommand {
        public CctCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "cct - completes current quest task"; }
        }

        public override void Perform(string[] param) {
            Quest quest = Singleton<QuestSystem>.GetInstance().GetActivePriorityQuest();
            // Takes the most recently activated task of the active priority quest. A null quest or
            // an empty task list throws, and the dispatcher reports it.
            Task task = quest.activatedTasks[quest.activatedTasks.Count - 1];
            task.CompleteWithoutCheckin();
        }
    }

    private class CompleteTaskCommand : ConsoleCommand {
        public CompleteTaskCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "ct <dependecy> <id> - complete task <dependecy> <id>"; }
        }

        public override void Perform(string[] param) {
            // Enum.Parse here is case-sensitive, so the word must match a DependencyType name
            // exactly. The false argument is passed through to NotifyEvent unchanged.
            TaskDependency.DependencyType dependecy = (TaskDependency.DependencyType)Enum.Parse(typeof(TaskDependency.DependencyType), param[1]);
            Singleton<QuestSystem>.GetInstance().NotifyEvent(dependecy, param[2], false);
        }
    }

    private class SaveCommand : ConsoleCommand {
        public SaveCommand(ConsoleObjectController console) : base(console) {

        }

        public override string Description {
            get { return "save [fail] - force autosave game. With 'fail' parameter switches on and off emulate fail more for all save operations"; }
        }

        public override void Perform (string[] param) {
            // Only a bare "save" saves. It refuses when Player.local is missing or dead, using
            // Unity's object truthiness for the missing check.
            if (param.Length == 1) {
                if (!(Player.local && !Player.local.isDead)) {
                    console.Print("Can't save with a dead player");
                    return;
                }
                console.StartCoroutine(Saving());
            } else if (param[1] == "fail") {
                // A static flag shared by all save operations; each "save fail" flips it.
                Save.emulateSaveFailure = !Save.emulateSaveFailure;
                console.Print("Save failure emulation " + (Save.emulateSaveFailure ? "on" : "off"));
            } else {
                console.Print("Unknown parameter: " + param[1]);
            }
        }

        IEnumerator Saving() {
            console.Print("Starting save...");
            // The console stays responsive while the save runs. The outcome arrives through the
            // callbacks below. It is not a final save, so a later save-and-quit still runs.
            yield return Save.Saving(SaveSuccess, SaveFail, false);
        }

        void SaveFail(List<Exception> excList)
        {
            // A null list prints nothing and opens no window. Otherwise each exception goes
            // through Debug.LogError, so it also appears in the console when the error level is
            // enabled, and then one error window is shown.
            if (excList == null)
                return;
            foreach (Exception exc in excList)
                Debug.LogError(String.Format("ConsoleSaveException! (Exc:{0}; Msg:{1}; Stask:{2})", exc, exc.Message, exc.StackTrace));
            GUICanvasSoul.Instance.ShowExceptionWindow("Interface:SaveError:Title".T());
        }

        void SaveSuccess()
        {
            console.Print("Save complete.");
        }
    }

    private class TimeCommand : ConsoleCommand {
        public TimeCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "time <day|dusk|night|dawn> - changes current day time"; }
        }

        public override void Perform(string[] param) {
            DayNightControl dayNight = FindObjectOfType<DayNightControl>();
            // "play" and "stop" also work and enable or disable the DayNightControl component,
            // while any other word does nothing. A missing component throws, and the dispatcher
            // reports it.
            switch (param[1]) {
            case "play":
                dayNight.enabled = true;
                break;
            case "stop":
                dayNight.enabled = false;
                break;
            case "dawn":
                dayNight.SetDawn();
                break;
            case "day":
                dayNight.SetDay();
                break;
            case "dusk":
                dayNight.SetDusk();
                break;
            case "night":
                dayNight.SetNight();
                break;
            }
        }
    }

    private class TimescaleCommand : ConsoleCommand {
        public TimescaleCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "timescale - display or change current time scale"; }
        }

        public override void Perform(string[] param) {
            if(param.Length > 1) {
                // Any parsed float is assigned, and the resulting scale is printed either way.
                Time.timeScale = float.Parse(param[1]);
            }
            console.Print("Time scale: " + Time.timeScale);
        }
    }

    private class RegenCommand : ConsoleCommand {
        public RegenCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "regen - restore Health, Cold, Hunger"; }
        }

        public override void Perform(string[] param) {
            Player player = Player.local;
            player.Restore();
        }
    }

    private class ChangedCommand : ConsoleCommand {
        public ChangedCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "changed - displays list of all changed uids"; }
        }

        public override void Perform(string[] param) {
            // Each uid gets its own Print call, so each one takes a single line of the log.
            foreach (uint uid in ObjectData.Changed) {
                console.Print(uid.ToString());
            }
        }
    }

    private class CounterCommand : ConsoleCommand {
        public CounterCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "counter - prints the current value of object data uid counter"; }
        }

        public override void Perform(string[] param) {
            console.Print(ObjectData.CounterDebugInfo());
        }
    }

    private class InfoCommand : ConsoleCommand {
        public InfoCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "info <uid> - prints info about object data with <uid>"; }
        }

        public override void Perform(string[] param) {
            string pureUid = param[1];

            // The debug id is printed even when no object has that uid; the field list is printed
            // only when Get finds one.
            uint realUid = UInt32.Parse(pureUid);
            console.Print(ObjectData.GetDebugId(realUid));

            ObjectData data = ObjectData.Get(realUid);
            if (data != null) {
                Dictionary<string, object> info = new Dictionary<string, object>
                {
                    { "ID", data.id },
                    { "id hash", data.idHash },
                    { "Position", data.position },
                    { "Angles", data.eulerAngles },
                    { "Owner", data.owner },
                    { "Health", data.health },
                    { "Param", data.param },
                    { "Local", data.isLocal },
                    { "Changed", data.isChanged }
                };
                // Values become text through string concatenation, so each uses its own ToString.
                foreach(var pair in info) {
                    console.Print(pair.Key + ": " + pair.Value);
                }
            }
        }
    }

    private class ThinkCommand : ConsoleCommand {
        public ThinkCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "think <text> - show mind with <text>"; }
        }

        public override void Perform(string[] param) {
            // Only param[1] is used, so "think hello there" shows just "hello".
            MindSystem.Think(param[1], Player.local, true, false);
        }
    }

    private class SpeechCommand : ConsoleCommand {
        public SpeechCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "speech <text> - makes player say <text>"; }
        }

        public override void Perform(string[] param) {
            // As with think, only the first word after the command is spoken.
            MindSystem.Speech(param[1], Player.local, true);
        }
    }

    private class EndCommand : ConsoleCommand {
        public EndCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "end - show end screen"; }
        }

        public override void Perform(string[] param) {
            GUICanvasSoul.Instance.InstEndScreen();
        }
    }

    private class ResurrectCommand : ConsoleCommand {
        public ResurrectCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "resurrect - resurrect player like in the multiplayer"; }
        }

        public override void Perform(string[] param) {
            // The interface is reset before the player resurrects, and any DeathMessage in the
            // scene is destroyed afterwards.
            GUICanvasSoul.Instance.Ressurection();
            Player.local.Resurrect();
            
            DeathMessage deathMessage = FindObjectOfType<DeathMessage>();
            if(deathMessage) {
                Destroy(deathMessage.gameObject);
            }
        }
    }

    private class ReturnCommand : ConsoleCommand {
        public ReturnCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "return - returns the player to the start tile"; }
        }

        public override void Perform(string[] param) {
            Player.local.ReturnToStartTile();
        }
    }

    private class FpsCommand : ConsoleCommand {
        public FpsCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "fps - switch fps display on and off"; }
        }

        public override void Perform(string[] param) {
            FPSShow fps = FindObjectOfType<FPSShow>();
            // With no FPSShow in the scene, a message is printed instead of throwing.
            if (fps == null) {
                console.Print("Couldn't find fps counter");
                return;
            }

            // The display switches by flipping the component's enabled flag.
            fps.enabled = !fps.enabled;
        }
    }

    private class BlizzardCommand : ConsoleCommand {
        public BlizzardCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "blizzard - changes current weather to Blizzard for 20 senconds"; }
        }

        public override void Perform(string[] param) {
            // The first argument is the integer quotient of the two values cast to int; a
            // dayCycleLength of 1200 with hoursPerDay 24 gives 50. An hoursPerDay that casts to 0
            // throws, and the dispatcher reports it.
            WeatherController.instance.CommandActiveStorm((int)DayNightControl.Instance.dayCycleLength / (int)DayNightControl.Instance.hoursPerDay, 20);
        }
    }

    private class PoolCommand : ConsoleCommand {
        public PoolCommand(ConsoleObjectController console) : base(console) {
        }

        public override string Description {
            get { return "pool [on|off] - displays the current status of the object pool, or changes it"; }
        }

        public override void Perform(string[] param) {
            // With an argument, only the switch is applied and the status is not printed.
            if (param.Length > 1) {
                switch (param[1]) {
                case "on":
                    Pool.Instance.Enabled = true;
                    console.Print("Pool enabled");
                    break;
                case "off":
                    Pool.Instance.Enabled = false;
                    console.Print("Pool disabled");
                    break;
                default:
                    console.Print("Unrecognized parameter: " + param[1]);
                    break;
                }
                return;
            }

            // Without an argument, the flag and the Created and Pushed counters are printed as one
            // message.
            console.Print("pool status:"
                + "\nenabled: " + (Pool.Instance.Enabled ? "enabled" : "disabled")
                + "\ncreated: " + Pool.Instance.Created
                + "\npushed: " + Pool.Instance.Pushed
                );
        }
    }

    private class SyncCheckCommand : ConsoleCommand {
        public SyncCheckCommand(ConsoleObjectController console) : base(console) {
        }
        
        public override string Description {
            get { return "synccheck - perform sync check with the server (enable displaying console logs to see result!)"; }
        }

        public override void Perform(string[] param) {
            // Two uids are read when at least three words are given; with fewer words, the
            // parameterless check runs.
            if (param.Length >= 3) {
                var uid1 = uint.Parse(param[1]);
                var uid2 = uint.Parse(param[2]);
                WorldSync.SyncCheck(uid1, uid2);
            } else {
                WorldSync.SyncCheck();
            }
        }
    }

    private class ToggleAiGraphCommand : ConsoleCommand
    {
        public ToggleAiGraphCommand(ConsoleObjectController console) : base(console) { }

        public override string Description
        {
            get { return "tgraph - Toggle shownig AI navigation graph"; }
        }

        public override void Perform(string[] param)
        {
            // This check runs before the AstarPath check, so outside the editor nothing about the
            // graph is touched.
            if(!Application.isEditor) {
                console.Print("<color=red><i>This is editor only command</i></color>");
                return;
            }

            if(AstarPath.active == null) {
                console.Print("\n<i>* Active AstarPath is NULL</i>");
                return;
            }
            // Flips the flag on the active AstarPath and prints the new state.
            AstarPath.active.showNavGraphs = !AstarPath.active.showNavGraphs;
            console.Print(string.Format("\n<i>* AstarPath graphs is {0}</i>", AstarPath.active.showNavGraphs ? "on" : "off"));
        }
    }

    private class TogglerCommand : ConsoleCommand
    {
        public TogglerCommand(ConsoleObjectController console) : base(console) { }

        public override string Description
        {
            get { return "toggler <id> - displays state of all togglers on tile <id>"; }
        }

        public override void Perform(string[] param)
        {
            // Without an id, the command stops with a message instead of throwing.
            if(param.Length < 2) {
                console.Print("Required parameter: <id>");
                return;
            }
            string tileId = param[1];
            // Finds the first tile with the id by enumerating World.current, unlike TileCommand's
            // coordinate scan.
            Tile tile = World.current.FirstOrDefault(t => t.id == tileId);
            if (tile == null) {
                console.Print("Can't find tile with id " + tileId);
                return;
            }
            int togglersCnt = tile.Togglers.Count();
            if(togglersCnt == 0) {
                console.Print("Tile " + tileId + " has no togglers");
            } else {
                console.Print("Tile " + tileId + " has " + togglersCnt + " togglers:");
                StringBuilder sb = new StringBuilder();
                // Columns: the id is left-aligned in 20 characters, and the state and item flag
                // are right-aligned in 8 each.
                string template = "{0, -20} {1, 8} {2, 8}\n";
                sb.AppendFormat(template, "Toggler id", "State", "With item");
                foreach (var tg in tile.Togglers) {
                    sb.AppendFormat(template, tg.Key, tg.Value.state, tg.Value.withItem);
                }
                console.Print(sb.ToString());
            }
        }
    }

    private class AiGraphResolutionCommand : ConsoleCommand
    {
        public AiGraphResolutionCommand(ConsoleObjectController console) : base(console)
        {
        }

        public override string Description
        {
            get { return "graphres <value|reset> - set node size or reset it to 1"; }
        }

        public override void Perform(string[] param)
        {
            if (AstarPath.active == null) {
                console.Print("\n<i>* Active AstarPath is NULL</i>");
                return;
            }
            var graphs = AstarPath.active.graphs;
            // Only the first graph is used, and it must be a GridGraph.
            var graph = graphs[0];
            var gridGraph = graph as GridGraph; 
            if (gridGraph == null) {
                console.Print("\n<i>* Error while setting graph resolution</i>");
                return;
            }

            var graphTmp = (GridGraph)AstarPath.active.graphs[0];
            // With no value, the current settings are printed and nothing is rescanned.
            if (param.Length == 1) {
                PrintCurrentGraphSettings(graphTmp);
                return;
            }
            if (param[1] == "reset") {
                // "reset" goes back to a node size of 1; any other word must parse as a float.
                RecalculateGraph(graphTmp, 1.0f);
            } else {
                var val = float.Parse(param[1]);
                RecalculateGraph(graphTmp, val);
            }
            PrintCurrentGraphSettings(graphTmp);
        }

        private void RecalculateGraph(GridGraph graph, float nodeSize)
        {
            // Sizes below 0.1 are raised to 0.1, so "graphres 0.05" sets 0.1. The new size takes
            // effect through a full Scan of the active graphs.
            nodeSize = Mathf.Max(nodeSize, 0.1f);
            graph.nodeSize = nodeSize;
            AstarPath.active.Scan();
        }

        private void PrintCurrentGraphSettings(GridGraph graph)
        {
            // The node count is read from the graph's nodes array after any rescan.
            console.Print(string.Format("<i>Current resolution: {0}. Node cnt: {1}</i>", graph.nodeSize, graph.nodes.Length));
        }
    }
#endregion
}
