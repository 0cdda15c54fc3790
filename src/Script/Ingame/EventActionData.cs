/*
 * Turns one event-action table row into a queue of Data commands, each an action name plus string
 * values, that callers pop one at a time. The constructor enqueues the enter actions, then the
 * dialog commands chosen by DialogType, then the exit actions. Callers may append commands with
 * AddData and close the queue with AddFinishData. Action text is split on ';' into actions and
 * each action on '(' ',' ')' into a name and parameters; a few names are rewritten or expanded
 * into several commands, such as narration lines drawn from an action group.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using STExtensions;

public class EventActionData
{
    /// <summary>
    /// Dialog text is split on the literal "&lt;p&gt;", and each piece becomes one dialog command;
    /// StringSplitOptions.None keeps empty pieces.
    /// </summary>
    private static string[] DialogSeperator = new string[] { "<p>" };
    private static char[] ActionsSeperator = new char[] { ';' };
    /// <summary>
    /// For example, "wait(1,2)" splits into "wait", "1", "2"; RemoveEmptyEntries drops the empty
    /// piece after ')'.
    /// </summary>
    private static char[] ParamsSeperator = new char[] { '(', ',', ')' };

    private Datatable.EventAction m_EventAction;
    public int idEventTrigger
    {
        get 
        {
            // A positive base id overrides the table EventID. The default of -1 keeps the table id
            // until SetBaseIDEventTrigger gives a positive value.
            if (m_BaseIDEventTrigger > 0)
                return m_BaseIDEventTrigger;
            else
                return m_EventAction.EventID;
        }
    }
    private int m_BaseIDEventTrigger = -1;
    private Queue<Data> m_DataQueue = new Queue<Data>();

    public EventActionData(Datatable.EventAction eventAction)
    {
        m_EventAction = eventAction;

        m_DataQueue.Clear();
        // The enter, main and exit steps run in this order, which sets the order of the commands
        // in the queue.
        MakeActionDatas(eventAction.EnterAction);
        MakeMainActionData(eventAction);
        MakeActionDatas(eventAction.ExitAction);
    }

    public void SetBaseIDEventTrigger(int idEventTrigger)
    {
        m_BaseIDEventTrigger = idEventTrigger;
    }

    public void AddData(string action, params string[] values)
    {
        m_DataQueue.Enqueue(new Data(action, values));
    }

    public void AddFinishData()
    {
        // idEventTrigger is read when this is called, so any base id must be set beforehand to
        // appear in the end command.
        m_DataQueue.Enqueue(new Data("_endeventaction", idEventTrigger.ToString()));
    }

    public Data Pop()
    {
        if (m_DataQueue.Count > 0)
            return m_DataQueue.Dequeue();

        // Null tells the caller that the queue is empty.
        return null;
    }

    public class Data
    {
        public string action;
        public string[] values;

        /// <summary>
        /// Element 0 becomes the action and the rest become values, so ["wait","1","2"] gives
        /// action "wait" with values ["1","2"]; the array must not be empty.
        /// </summary>
        public Data(string[] initActionAndValue)
        {
            action = initActionAndValue[0];
            values = new string[initActionAndValue.Length - 1];

            for (int i = 1; i < initActionAndValue.Length; ++i)
                values[i - 1] = initActionAndValue[i];
        }

        public Data(string initAction, params string[] initValues)
        {
            action = initAction;
            values = initValues;
        }

        /// <summary>
        /// Rebuilds the "name(v1,v2)" form; for example, action "wait" with values ["1","2"] prints
        /// "wait(1,2)".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = Giant.Util.GetStringBuilder();
            builder.AppendFormat("{0}(", action);
            for (int i = 0; i < values.Length; ++i)
            {
                if (i != 0)
                    builder.AppendFormat(",{0}", values[i]);
                else
                    builder.Append(values[i]);
            }

            builder.Append(")");

            return builder.ToString();
        }

    }

    private void MakeMainActionData(Datatable.EventAction eventAction)
    {
        string[] dialogs = eventAction.DialogText.Split(DialogSeperator, System.StringSplitOptions.None);

        DIALOG_TYPE dialogType = (DIALOG_TYPE)eventAction.DialogType;

        // Only CENTER and MINI produce commands; any other dialog type adds nothing.
        switch (dialogType)
        {
            case DIALOG_TYPE.CENTER:
                {
                    // A CharacterID of 0 skips the character setup, but the dialog lines are still
                    // queued.
                    if (eventAction.CharacterID != 0)
                        m_DataQueue.Enqueue(new Data("set3dcharacter", ((int)eventAction.CharacterType).ToString(), eventAction.CharacterID.ToString()));

                    for (int i = 0; i < dialogs.Length; ++i)
                        m_DataQueue.Enqueue(new Data("show3dcharacterdialog", dialogs[i]));
                }
                break;

            case DIALOG_TYPE.MINI:
                {
                    string characterType = ((int)eventAction.CharacterType).ToString();
                    string characterID = eventAction.CharacterID.ToString();

                    // Each MINI line repeats the character type and id so that every command
                    // stands alone.
                    for (int i = 0; i < dialogs.Length; ++i)
                        m_DataQueue.Enqueue(new Data("showminidialog", characterType, characterID, dialogs[i]));
                }
                break;
        }
    }

    private void MakeActionDatas(string actions)
    {
        // After RemoveWhiteSpace, the text is split on ';', and empty segments, such as one after
        // a trailing ';', are skipped.
        string[] enterActions = actions.RemoveWhiteSpace().Split(ActionsSeperator, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < enterActions.Length; ++i)
        {
            MakeActionData(enterActions[i]);
        }
    }

    private void MakeActionData(string action)
    {
        string[] split = action.Split(ParamsSeperator, System.StringSplitOptions.RemoveEmptyEntries);

        // The name is matched in lower case, so matching ignores case; the default case keeps the
        // name as written.
        switch (split[0].ToLower())
        {
            case "setfocus":
                // setfocus(a,b) becomes two setfocus commands, one per argument.
                for (int i = 1; i < split.Length; ++i)
                    m_DataQueue.Enqueue(new Data("setfocus", split[i]));
                break;

            case "showinform":
                MakeShowInformation(split);
                break;

            case "clearevent":
                // Ignores any parameters and uses the table EventID, not the base trigger id.
                m_DataQueue.Enqueue(new Data("clearevent", m_EventAction.EventID.ToString()));
                break;

            case "shownarration":
            case "showpopupimage":
                {
                    Data eventAction = new Data(split);
                    // keyIndex is the position of the group id among the values: 1 for narration
                    // and popup image, 0 for black screen.
                    MakeNarrationActionData(eventAction, 1);
                }
                break;

            case "showblackscreen":
                {
                    Data eventAction = new Data(split);
                    MakeNarrationActionData(eventAction, 0);
                }
                break;

            case "settextanchor":
                // Only the first parameter is kept, and it must be present.
                m_DataQueue.Enqueue(new Data("settextanchor", split[1]));
                break;

            default:
                m_DataQueue.Enqueue(new Data(split));
                break;
        }
    }


    private void MakeShowInformation(string[] action)
    {
        // An id and a class are both needed; shorter entries add nothing.
        if (action.Length < 3)
            return;

        int idInformation;
        // A failed parse leaves the id at 0.
        int.TryParse(action[1], out idInformation);

        string[] explainInformations = Datatable.Inst.GetEventActionDialogTexts(idInformation);

        string explain = string.Empty;
        string explain2 = string.Empty;
        string explainClass = action[2];

        // Missing texts stay empty strings, so the command always has three values.
        if (explainInformations.Length > 0)
            explain = explainInformations[0];

        if (explainInformations.Length > 1)
            explain2 = explainInformations[1];

        m_DataQueue.Enqueue(new Data("showinform", explain, explain2, explainClass));
    }

    private void MakeNarrationActionData(Data eventAction, int keyIndex)
    {
        // int.Parse throws if the parameter at keyIndex is not numeric.
        int actionGroupID = int.Parse(eventAction.values[keyIndex]);
        List<string> wbParams = eventAction.values.ToList();

        // A group id of 0 removes that slot and queues one command; for example,
        // shownarration(x,0,y) becomes shownarration(x,y).
        if (actionGroupID == 0)
        {
            wbParams.RemoveAt(keyIndex);
            m_DataQueue.Enqueue(new Data(eventAction.action, wbParams.ToArray()));
            return;
        }

        // Only the first row of the group supplies dialog text, split on "<p>".
        string[] dialogs = Datatable.Inst.dtEventActionGroups[actionGroupID][0].DialogText.Split(DialogSeperator, System.StringSplitOptions.None);


        for (int i = 0; i < dialogs.Length; ++i)
        {
            // Each line takes the group id's slot, and from the second line on the last value is
            // forced to "0"; for example, values [a,5,1] with lines L1 and L2 give (a,L1,1) and
            // (a,L2,0).
            wbParams[keyIndex] = dialogs[i];
            if (i != 0)
                wbParams[wbParams.Count - 1] = "0";

            m_DataQueue.Enqueue(new Data(eventAction.action, wbParams.ToArray()));
        }
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();

        builder.Append("[");
        // Enumerating the queue does not dequeue anything.
        foreach (Data data in m_DataQueue)
            builder.AppendFormat("{0}, ", data.ToString());

        // Removes the trailing ", " separator; an empty queue prints "[]".
        if (builder.Length > 1)
            builder.Remove(builder.Length - 2, 2);
        builder.Append("]");

        return builder.ToString();
    }
}
