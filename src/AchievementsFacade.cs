/*
 * Loads achievement definitions from the "Achievements" text resource during construction and
 * builds one Achievement for each category a definition lists. Each Achievement gets a status
 * subtree under the "currentPlayer" child, and all of them are indexed by "Category.Key", by tag
 * and by category. Save data and friend data arrive later as XML strings and are merged into the
 * same node tree. Save merging only moves unfinished achievements and requirements to complete,
 * then re-evaluates each achievement it touches. Listeners register either as GameObjects or as
 * IAchievementNotificationTarget and are told of progress or completion through
 * NotifyObjectsOfAchievement. Static members and most public methods go through the single _inst
 * field, which the loading step sets to the instance being constructed.
 */
using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// This class implements the facade for the achievements.
/// </summary>
public class AchievementsFacade : Neuron
{
    /// <summary>
    /// Name of the child node added under this facade to hold the current player's status, with one
    /// child node per category and "achievement" nodes beneath each.
    /// </summary>
    public const string CURRENT_PLAYER_NAME = "currentPlayer";

    /// <summary>
    /// Assigned at the start of LoadXMLFromResources, before any check, so it is non-null even when
    /// the resource or the definitions are missing; IsInitialised is the way to tell whether
    /// loading finished.
    /// </summary>
    private static AchievementsFacade _inst = null;

    /// <summary>
    /// Read from achievementSettings/doUseTimeStamps and left false if either node is absent. When
    /// true, each achievement status node gets a completedTimestamp child starting at "0", and
    /// MergeSaveData fills such children in.
    /// </summary>
    private bool _usesTimestamps = false;
    /// <summary>
    /// Set only on the last line of LoadXMLFromResources, after all lookups are built, so any early
    /// return leaves it false.
    /// </summary>
    private bool _initComplete = false;

    private Neuron _definitionRoot = null;
    /// <summary>
    /// Holds the category nodes; the boolean value of each "achievement" node beneath them is that
    /// achievement's completion state.
    /// </summary>
    private Neuron _currentUser;

    /// <summary>
    /// Direct children of achievementDefinitions. One definition can yield several Achievement
    /// objects, one per category, or none if it fails validation.
    /// </summary>
    private List<Neuron> _achiDefinitions = new List<Neuron>();
    /// <summary>
    /// Holds only achievements that passed every check in LoadXMLFromResources. It is the source
    /// for all three lookups and for ReEvaluateAll.
    /// </summary>
    private List<Achievement> _allAchievements = new List<Achievement>();
    
    /// <summary>
    /// Keyed by Category + "." + Key, e.g. category "world1" and key "firstWin" give
    /// "world1.firstWin"; a later achievement with the same pair overwrites the earlier entry.
    /// </summary>
    private Dictionary<String, Achievement> _allAchievementsLookup = new Dictionary<string, Achievement>();
    /// <summary>
    /// Each list keeps achievements in definition order; an achievement appears once per tag it
    /// carries.
    /// </summary>
    private Dictionary<String, List<Achievement>> _tagLookup = new Dictionary<string, List<Achievement>>();
    private Dictionary<String, List<Achievement>> _categoryLookup = new Dictionary<string , List<Achievement>>();

    /// <summary>
    /// Receives the whole Achievement object through SendMessage, whereas _notificationTargets
    /// receive only the "Category.Key" string.
    /// </summary>
    private List<GameObject> _notificationObjects = new List<GameObject>();
    private List<IAchievementNotificationTarget> _notificationTargets = new List<IAchievementNotificationTarget>();
    
    public AchievementsFacade( Neuron parent, CreationParameters parameters )
        : base( parent, parameters )
    {
        Debug.Log("AchievementsFacade::AchievementsFacade()");

        // Registration happens before any XML is read, so the facade is registered even if loading
        // later fails.
        Facades<AchievementsFacade>.Register(this);

        // Factory this object support.
        NeuronFactoryStore.add<RequirementNode>("requirement");
        // The loading code casts the nodes it adds under these names to AchievementNode and
        // RequirementNode, so these registrations come before LoadXMLFromResources.
        NeuronFactoryStore.add<AchievementNode>("achievement");

        LoadXMLFromResources();
        
        Debug.Log("AchievementsFacade::~AchievementsFacade()");
    }

    public static bool IsInitialised
    {
        get
        {
            // Both conditions are needed: _inst is set at the start of loading, while
            // _initComplete is set only when loading ran to the end.
            return (_inst != null && _inst._initComplete == true );
        }
    }

    public static bool UsesTimestamps
    {
        get
        {
            return _inst._usesTimestamps;
        }
    }


    /// <summary>
    /// Returns the stored dictionary itself, so any change a caller makes affects every later
    /// lookup.
    /// </summary>
    public Dictionary<string, Achievement> AchievementLookup
    {
        get
        {
            return _allAchievementsLookup;
        }
    }

    public Dictionary<string, List<Achievement>> AchievementTagLookup
    {
        get
        {
            return _tagLookup;
        }
    }

    public Dictionary<string, List<Achievement>> AchievementCategoryLookup
    {
        get
        {
            return _categoryLookup;
        }
    }

    /// <summary>
    /// Returns an Achievement given it's key, or null if it isn't found en error is displayed
    /// </summary>
    public Achievement GetAchievementByKey(string key)
    {
        // Expects the "Category.Key" form used when the table was built; a bare key finds nothing.
        // Reads _inst's table rather than this instance's.
        if (!_inst.AchievementLookup.ContainsKey(key))
        {
            Debug.LogWarning("Achievement Key: " + key + " not found");
            return null;
        }

        return _inst.AchievementLookup[key];
    }

    /// <summary>
    /// Returns a list Achievements that share the given tag, if no Achievements were found an empty list is returned isntead
    /// </summary>
    public List<Achievement> GetAchievementsByTag(string tag)
    {
        // On a hit the stored list itself is returned and shares state with the lookup; on a miss
        // a fresh list is returned that is not stored anywhere.
        if ( !_inst.AchievementTagLookup.ContainsKey(tag) )
        {
            Debug.LogWarning("No achievements with tag '" + tag + "' were found");
            return new List<Achievement>();
        }

        return _inst.AchievementTagLookup[tag];
    }

    /// <summary>
    /// Returns a list Achievements in the given Category, if no such category was found an empty list is returned isntead.
    /// </summary>
    public List<Achievement> GetAchievementsByCategory(string categoryName)
    {
        // Category names are the element names listed under a definition's "categories" node.
        if (!_inst.AchievementCategoryLookup.ContainsKey(categoryName))
        {
            Debug.LogWarning("No achievement category '" + categoryName + "' was found");
            return new List<Achievement>();
        }

        return _inst.AchievementCategoryLookup[categoryName];
    }

    /// <summary>
    /// Returns the static instance of the facade, or null if it hasn't been registered yet
    /// </summary>
    public static AchievementsFacade GetInstance()
    {
        return _inst;
    }

    /// <summary>
    /// Adds achievement data shared by a friend to the list of shared achievements.
    /// </summary>
    public void AddFriendAchievements(string xmlString, string newPlayerName)
    {
        // Friend data is kept under friends/<name> and is never added to the achievement lookups.
        _inst.MergeFriendAchievements(xmlString, newPlayerName);
    }
    /// <summary>
    /// Merges Achievement status xml data.
    /// </summary>
    public void AddSaveData(string xmlString)
    {
        // Achievements must already be built for the keys in the save XML to resolve; unknown keys
        // are logged and skipped.
        _inst.MergeSaveData(xmlString);   
    }

    /// <summary>
    /// Adds a new object to the list of objects notified when an Achievement has been earned.
    /// </summary>
    public void RegisterNotificationObject(GameObject notificationObject)
    {
        // Null is ignored, but duplicates are not checked, so registering the same object twice
        // makes it receive each notification twice.
        if ( notificationObject == null )
        {
            return;
        }

        _inst.AddNotificationObject( notificationObject );
    }
    /// <summary>
    /// Adds a new object to the list of objects notified when an Achievement has been earned.
    /// </summary>
    public void RegisterNotificationObject(IAchievementNotificationTarget notificationObject)
    {
        if (notificationObject == null)
        {
            return;
        }

        _inst.AddNotificationObject(notificationObject);
    }

    public string Create
    {
        get
        {
            // Returns the text of this node's "create" child; onMessage compares it with "init".
            return getText( "create" );
        }

    }

    /// <summary>
    /// completed picks the Complete or Update family and fromSaveData picks the FromSave variant;
    /// e.g. completed=true with fromSaveData=false sends OnAchievementComplete. GameObject
    /// listeners are notified before interface listeners.
    /// </summary>
    public void NotifyObjectsOfAchievement( Achievement achievement, bool completed, bool fromSaveData )
    {
        //Legacy AchievementsFacade objects "listeners"
        foreach( GameObject g in _notificationObjects )
        {
            // Destroyed GameObjects compare equal to null in Unity, so they are skipped here but
            // remain in the list.
            if( g != null )
            {
                
                if (completed == true)
                {
                    if( fromSaveData )
                    {
                        // DontRequireReceiver means objects with no method of this name get no
                        // error.
                        g.SendMessage("OnAchievementCompleteFromSave", achievement, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        g.SendMessage("OnAchievementComplete", achievement, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    if (fromSaveData)
                    {
                        g.SendMessage("OnAchievementUpdateFromSave", achievement, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        g.SendMessage("OnAchievementUpdate", achievement, SendMessageOptions.DontRequireReceiver);
                    }
                }
                
            }
        }

        //Notification Interface object "listeners"
        foreach (IAchievementNotificationTarget target in _notificationTargets)
        {
            if (target != null)
            {
                
                if (completed == true)
                {
                    if (fromSaveData)
                    {
                        // The identifier passed matches the key form of AchievementLookup, so a
                        // target can use it to fetch the Achievement.
                        target.OnAchievementCompleteFromSave( achievement.Category + "." + achievement.Key );
                    }
                    else
                    {
                        target.OnAchievementComplete(achievement.Category + "." + achievement.Key);
                    }
                }
                else
                {
                    if (fromSaveData)
                    {
                        target.OnAchievementUpdateFromSave(achievement.Category + "." + achievement.Key);
                    }
                    else
                    {
                        target.OnAchievementUpdate(achievement.Category + "." + achievement.Key);
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, not a copy.
    /// </summary>
    public List<GameObject> GetNotificationObjects()
    {
        return _notificationObjects;
    }

    /// <summary>
    /// Define what is supposed to happen when a given message is broadcasted within the artemis system.
    /// </summary>
    override public void onMessage( Neuron messageItem, Neuron resultItem )
    {
        // The base handler runs before this facade's own handling of the message.
        base.onMessage( messageItem, resultItem );

        string tMessage = messageItem.getName();

        switch( tMessage )
        {
            case INITIALISE_STRING:
                if( Create == "init" )
                {
                }

                break;

            default:
                break;
        }
    }

    private void LoadXMLFromResources()
    {
        _inst = this;
        // Loads a TextAsset named "Achievements" from a Resources folder; if it is missing, no
        // achievements exist and IsInitialised stays false.
        var txtRes = Resources.Load("Achievements", typeof(TextAsset)) as TextAsset;

        if( txtRes == null )
        {
            Debug.LogWarning("AchievementsFacade: Could not find Achievements XML asset.");
            return;
        }
            
        // The XML is merged into this facade's own node, which is why the settings and definitions
        // below are read with this node's tryGetChild.
        merge(txtRes.text);

        Neuron settings = tryGetChild("achievementSettings");

        if (settings != null)
        {
            Neuron hasTimestamps = settings.tryGetChild("doUseTimeStamps");

            if (hasTimestamps != null)
            {
                _usesTimestamps = hasTimestamps.Boolean;
            }
        }

        _definitionRoot = tryGetChild("achievementDefinitions");

        if (_definitionRoot == null)
        {
            Debug.LogWarning("Could not find achievementDefinitions in Achievements XML, running without Achievements");
            return;
        }

        //Store each achievement definition from the XML
        _definitionRoot.getChildren( _achiDefinitions );

        //Setup the root for the players achievement status, and process the achievements.
        _currentUser = addChild( CURRENT_PLAYER_NAME );
        
        //Achievements that have not yet been unlocked
        //may have Requirements that need to be gathered (from the game state or level local achievements)
        foreach (Neuron achievementDefinition in _achiDefinitions)
        {
            // Setup Achievement Tags

            var tTags = achievementDefinition.tryGetChild("tags");

            // Tags are gathered once per definition and copied onto the Achievement built for each
            // of its categories.
            var tLocalTags = new List<Neuron>();

            if (tTags != null)
            {
                tTags.getChildren(tLocalTags);
            }

            var tCategoryNode = achievementDefinition.tryGetChild("categories");

            if( tCategoryNode != null )
            {  
                var tCategories = new List<Neuron>();
                tCategoryNode.getChildren( tCategories );

                // Create an Achievement per Category

                foreach( Neuron category in tCategories )
                {
                    // Each category gets its own Achievement and status node, so progress in one
                    // category does not affect the same definition in another.
                    Achievement tAchievement = new Achievement(achievementDefinition);

                    // The category node is reused when it exists, so all definitions sharing a
                    // category place their status nodes under one parent.
                    Neuron tCategoryObject = _currentUser.tryGetChild( category.getName() );

                    if( tCategoryObject == null )
                    {
                        tCategoryObject = _currentUser.addChild( category.getName() );
                    }

                    // The status node is named after the definition and starts as "false", meaning
                    // not completed.
                    tAchievement.ValueNode = tCategoryObject.addChild("achievement", achievementDefinition.getName(), "false" );

                    AchievementNode tAchiNode = (AchievementNode)( tAchievement.ValueNode );
                    tAchiNode.AchievementReference = tAchievement;


                    if (_usesTimestamps)
                    {
                        tAchievement.ValueNode.addChild("completedTimestamp", "0");
                    }

                    tAchievement.Category = category.getName();

                    //Setup Requirements
                    Neuron requirementNode = achievementDefinition.tryGetChild("requirements");

                    if (requirementNode == null)
                    {
                        Debug.LogWarning("Achievement " + achievementDefinition.getName() + " has no requirements! Skipping Achievement");
                        continue;
                    }

                    // A "rule" child of the requirements node sets the master rule. Without it the
                    // rule is DEFAULT and MasterRuleValue is left unset; with it the value comes
                    // from the requirements node's own number.
                    Neuron masterRule = requirementNode.tryGetChild("rule");

                    if (masterRule == null)
                    {
                        tAchievement.MasterRequirementRule = AchievementRequirement.ERequirementRule.DEFAULT;
                    }
                    else
                    {
                        tAchievement.MasterRequirementRule = AchievementRequirement.StringToRule(masterRule.Text);

                        if (tAchievement.MasterRequirementRule == AchievementRequirement.ERequirementRule.INVALID)
                        {
                            Debug.LogWarning("Invalid Achievement master rule: '" + masterRule.Text + "' for Achievement: " + achievementDefinition.getName() + " using default master rule.");
                            tAchievement.MasterRequirementRule = AchievementRequirement.ERequirementRule.DEFAULT;
                        }

                        tAchievement.MasterRuleValue = requirementNode.Number;
                    }

                    List<Neuron> requirementChildren = new List<Neuron>();
                    // These children include the "rule" node itself, so a count above zero does
                    // not guarantee a real requirement; the check on tRequirements after the loop
                    // covers that case.
                    requirementNode.getChildren(requirementChildren);

                    if (requirementChildren.Count == 0)
                    {
                        Debug.LogWarning("Achievement " + achievementDefinition.getName() + " has no requirements! Skipping Achievement");
                        continue;
                    }

                    List<AchievementRequirement> tRequirements = new List<AchievementRequirement>();

                    foreach (NeuronEx requirement in requirementChildren)
                    {
                        if (requirement.getName() == "rule") //Don't parse the master rule...
                        {
                            continue;
                        }

                        Neuron locationAttr = requirement.tryGetChild("location");
                        Neuron ruleAttr = requirement.tryGetChild("rule");
                        String valueAttr = requirement.Text;

                        // A requirement without a location is accepted only when its rule is
                        // IGNORE. For example, rule "IGNORE" with no location passes, while any
                        // other rule with no location is rejected.
                        bool hasInvalidIgnore = (locationAttr == null && ruleAttr != null && AchievementRequirement.StringToRule( ruleAttr.Text ) != AchievementRequirement.ERequirementRule.IGNORE );

                        // The warning lists every attribute that is absent, which can include
                        // location even when the rejection was caused by a missing rule.
                        if (hasInvalidIgnore || ruleAttr == null || valueAttr == null)
                        {
                            string missingAttrs = string.Empty;

                            if (locationAttr == null)
                            {
                                missingAttrs += " location";
                            }

                            if (ruleAttr == null)
                            {
                                missingAttrs += " rule";
                            }

                            if (valueAttr == null)
                            {
                                missingAttrs += " value";
                            }

                            Debug.LogWarning("Invalid Requirement in " + achievementDefinition.getName() + " achievement. Missing Attributes{" + missingAttrs + " }. Skipping Requirement");
                            continue;
                        }
                         
                        // The requirement status node is added only after the attribute checks
                        // pass, and it is named after the requirement element so save data can
                        // find it by name.
                        RequirementNode achReq = (RequirementNode)(tAchievement.ValueNode.addChild("requirement", requirement.getName(), "false"));
                        AchievementRequirement req = new AchievementRequirement(achReq);

                        if (locationAttr != null)
                        {
                            req.Location = locationAttr.Text;
                        }

                        req.Rule = AchievementRequirement.StringToRule(ruleAttr.Text);
                        req.RuleValue = valueAttr;

                        // The rule is parsed again here because hasInvalidIgnore only checked it
                        // against IGNORE; an unknown rule kills the status node just added before
                        // skipping.
                        if (req.Rule == AchievementRequirement.ERequirementRule.INVALID)
                        {
                            Debug.LogWarning("Invalid Rule in Requirement for " + achievementDefinition.getName() + " achievement. Unknown rule: " + ruleAttr.Text + ". Skipping Requirement");
                            achReq.kill();
                            continue;
                        }

                        tRequirements.Add(req);
                    }

                    // Reached when every child was the master rule or was rejected above.
                    if (tRequirements.Count == 0)
                    {
                        Debug.LogWarning("Achievement " + achievementDefinition.getName() + " has no requirements! Skipping Achievement");
                        continue;
                    }

                    tAchievement.SetRequirements(tRequirements);

                    foreach (Neuron tag in tLocalTags)
                    {
                        tAchievement.Tags.Add(tag.getName());
                    }

                    Neuron nameTagId = achievementDefinition.tryGetChild("nameId");
                    // Both the child and its Value must exist; otherwise NameId is left unset.
                    if (nameTagId != null && nameTagId.Value != null)
                    {
                        tAchievement.NameId = nameTagId.Value.getText();   
                    }


                    Neuron descIdTag = achievementDefinition.tryGetChild("descriptionId");
                    if (descIdTag != null && descIdTag.Value != null)
                    {
                        tAchievement.DescId = descIdTag.Value.getText();
                    }

                     Neuron descIdTag1 = achievementDefinition.tryGetChild("descriptionIdVault");
                     if (descIdTag1 != null && descIdTag1.Value != null)
                     {
                        tAchievement.DescId1 = descIdTag1.Value.getText();
                     }
                     
                    _allAchievements.Add(tAchievement);
                }
            }
            else
            {
                Debug.LogWarning("You must specify at least one category for an achievement. No category found for: " + achievementDefinition.getName() + " skipping achievement." );
            }
         }


        //Create lookup table for Achievements
        foreach (Achievement achieve in _allAchievements)
        {
            // Rewards are set up for every kept achievement before it is indexed.
            achieve.SetupRewards();

            _allAchievementsLookup[achieve.Category + "." + achieve.Key] = achieve;

            if( !_categoryLookup.ContainsKey( achieve.Category ) )
            {
                _categoryLookup[achieve.Category] = new List<Achievement>();
            }

            _categoryLookup[achieve.Category].Add( achieve );

            foreach (string tag in achieve.Tags)
            {
                if (!_tagLookup.ContainsKey(tag))
                {
                    _tagLookup[tag] = new List<Achievement>();
                }

                _tagLookup[tag].Add(achieve);
            }
        }

        // Marks loading complete only after every lookup holds every kept achievement.
        _initComplete = true;
    }

    private void MergeSaveData(string xmlString)
    {
        // Save XML is merged into a "changeLog" child and read in the layout category >
        // achievement > requirement, with node names matching the definitions.
        Neuron tChangeLog = addChild("changeLog");
        tChangeLog.merge(xmlString);

        List<Neuron> tCategories = new List<Neuron>();
        tChangeLog.getChildren(tCategories);

        foreach( Neuron tCategory in tCategories )
        {     
            List<Neuron> tAchievements = new List<Neuron>();
            tCategory.getChildren(tAchievements);
            
            foreach( Neuron tAchievementStatus in tAchievements )
            {   
                // Builds the same "Category.Key" form used for the lookup from the category node
                // and status node names.
                Achievement tAchievement = GetAchievementByKey( tCategory.getName() + "." + tAchievementStatus.getName() );

                if( tAchievement == null )
                {
                    Debug.LogWarning("Achievement Facade: No such achievement found: [" + tAchievementStatus.getName() + "] in category [" + tCategory.getName() + "] when trying to merge save data." );
                    continue;
                }

                // State only moves from incomplete to complete; a "false" in the save data never
                // resets an achievement that is already completed.
                if( ! tAchievement.HasCompleted && tAchievementStatus.Boolean )
                {
                    tAchievement.ValueNode.Boolean = tAchievementStatus.Boolean;
                
                    if (UsesTimestamps)
                    {
                        var tTimeStamp = tAchievementStatus.tryGetChild("completedTimestamp");

                        string tTextTimestamp;

                        if (tTimeStamp != null)
                        {
                            tTextTimestamp = tTimeStamp.Text;
                        }
                        else
                        {
                            // With no saved timestamp, the current local time is stored as
                            // DateTime.ToBinary rendered as a string.
                            tTextTimestamp = System.DateTime.Now.ToBinary().ToString();
                        }

                        tAchievement.ValueNode.getChild("completedTimestamp", true).Text = tTextTimestamp;
                    }
                }
                
                //Parse all the requirements
                List<Neuron> requirementItems = new List<Neuron>();
                tAchievementStatus.getChildren( requirementItems );

                foreach( Neuron requirementData in requirementItems )
                {
                    // completedTimestamp is also a child of the status node, so it is skipped here
                    // rather than treated as a requirement.
                    if (requirementData.getName() == "completedTimestamp")
                    {
                        continue;
                    }

                    AchievementRequirement tRequirement = tAchievement.GetRequirement( requirementData.getName() );

                    if( tRequirement == null )
                    {
                        Debug.LogWarning("Achievement Facade: Unknown requirement '" + requirementData.getName() + " in achievement: " + tAchievement.Key + ", could not load this requirement from save data.");
                        continue;
                    }

                    //If this achievement is already completed, and the Achievement Status XML says this Achievement is not, let it fail quitely
                    if (!tRequirement.HasCompleted && requirementData.Boolean)
                    {
                        tRequirement.RequirementNeuronReference.Boolean = requirementData.Boolean;

                        if (UsesTimestamps)
                        {
                            var tTimeStamp = requirementData.tryGetChild("completedTimestamp");

                            string tTextTimestamp;

                            if (tTimeStamp != null)
                            {
                                tTextTimestamp = tTimeStamp.Text;
                            }
                            else
                            {
                                tTextTimestamp = System.DateTime.Now.ToBinary().ToString();
                            }

                            tRequirement.RequirementNeuronReference.getChild("completedTimestamp", true).Text = tTextTimestamp;
                        }
                    }
                }

                // Runs with fromSave true for every achievement found in the save data, even when
                // nothing in it changed.
                tAchievement.ReEvaluateRequirements(true);
            }
        }
        Debug.Log("Merged Achievement Save Data");
    }

    private void MergeFriendAchievements(string xmlString, string newPlayerName)
    {
        Neuron tFriends = tryGetChild("friends");

        if (tFriends == null)
        {
            tFriends = addChild("friends");
        }

        // Merging again under the same player name reuses that friend's node instead of creating a
        // second one.
        Neuron tFriend = tFriends.tryGetChild( newPlayerName );

        if( tFriend == null )
        {
            tFriend = tFriends.addChild( newPlayerName );
        }

        tFriend.merge(xmlString);   
    }

    private void AddNotificationObject(IAchievementNotificationTarget notificationTarg)
    {
        _notificationTargets.Add( notificationTarg );
    }

    private void AddNotificationObject(GameObject notificationObject)
    {
        _notificationObjects.Add(notificationObject);
    }
    
    public void ReEvaluateAll(bool fromSave = false)
    {
        // Runs every kept achievement's requirement check; fromSave is passed through unchanged.
        foreach (Achievement achieve in _allAchievements)
        {
            if (achieve == null)
            {
                continue;
            }

            achieve.ReEvaluateRequirements( fromSave );
        }
    }
}
