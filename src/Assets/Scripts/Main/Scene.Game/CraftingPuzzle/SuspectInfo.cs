/*
 * Plain data for one suspect: key, name and age, profile fields that pair text with an optional
 * clue icon, and lists of hobbies, characteristics and testimonies. It also holds a portrait
 * sprite and an interrogation flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuspectInfo
{
    public string Key;

    public string Name;
    public string Age;
    
    /// <summary>
    /// Created with the object, so these fields and lists are never null after construction.
    /// </summary>
    public FieldInfo LikePizza = new FieldInfo();
    public FieldInfo DislikePizza = new FieldInfo();
    public FieldInfo Allergy  = new FieldInfo();
    public FieldInfo Occupation = new FieldInfo();
    public List<FieldInfo> Hobbies = new List<FieldInfo>();
    public List<FieldInfo> Characteristic = new List<FieldInfo>();
    public List<TestimonyInfo> Testimonies = new List<TestimonyInfo>();

    // ---- Other information -----
    public Sprite Sprite;
    public bool IsInterrogationAvailable = false;

    public class FieldInfo
    {
        public string text = null;
        public Sprite clueIcon = null;
    }

    public class TestimonyInfo
    {
        public Sprite testimonyIcon = null;
        /// <summary>
        /// Starts as Default until a status is assigned.
        /// </summary>
        public FieldStatus fieldStatus = FieldStatus.Default;
    }
}
