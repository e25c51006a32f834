/*
 * Serializable records for entries kept at a position under a string key. A clue entry adds a
 * count, while a suspect entry holds dossier slots, each a Field with a status, text and clue key.
 * ChangeFieldStatus reaches a slot through GetFieldByType and only moves it to an equal or higher
 * status. When the status becomes FromDialogue, the slot's text is read from
 * Game.Instance.DossierDataFile.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quantity has no bounds here, so zero or negative counts are accepted.
/// </summary>
[System.Serializable]
public class ClueEntry : Entry
{
    [SerializeField] private int quantity;

    public ClueEntry(int position, int quantity, string key) : base(position, key)
    {
        this.quantity = quantity;
    }

    public int Quantity { get => quantity; set => quantity = value; }
}

[System.Serializable]
public abstract class Entry
{
    [SerializeField] protected int position;
    [SerializeField] protected string key;

    public Entry(int position, string key)
    {
        this.position = position;
        this.key = key;
    }

    public int Position { get => position; set => position = value; }
    public string Key => key;

    public void ChangePosition(int newPos)
    {
        Position = newPos;
    }
}

[System.Serializable]
public class SuspectEntry : Entry
{
    public int VariancesPoints;
    public List<string> FoundVariancesKeys;
    public bool IsInterrogationAvailable;

    public Field Name;
    public Field Age;
    public Field LikePizza;
    public Field DislikePizza;
    public Field Allergy;
    public Field Occupation;

    public List<Field> Hobbies;
    public List<Field> Characteristic;
    public List<Field> Testimonies;

    public SuspectEntry(int position, string key) : base(position, key)
    {
        VariancesPoints = 0;
        FoundVariancesKeys = new List<string>();
        IsInterrogationAvailable = false;

        Name = new Field(FieldStatus.Empty);
        Age = new Field(FieldStatus.Empty);
        LikePizza = new Field(FieldStatus.Empty);
        DislikePizza = new Field(FieldStatus.Empty);
        Allergy = new Field(FieldStatus.Empty);
        Occupation = new Field(FieldStatus.Empty);

        Hobbies = new List<Field>() { new Field(FieldStatus.Empty), new Field(FieldStatus.Empty), new Field(FieldStatus.Empty) };
        Characteristic = new List<Field>() { new Field(FieldStatus.Empty), new Field(FieldStatus.Empty), new Field(FieldStatus.Empty) };
        Testimonies = new List<Field>() { new Field(FieldStatus.Empty), new Field(FieldStatus.Empty), new Field(FieldStatus.Empty), new Field(FieldStatus.Empty), new Field(FieldStatus.Empty), new Field(FieldStatus.Empty), new Field(FieldStatus.Empty) };
    }
    
    /// <summary>
    /// The type must map to a slot, or field is null and the status check throws. Statuses compare
    /// by their underlying enum values, so a lower incoming value is ignored. An equal value runs
    /// its case again, so a second FromDialogue re-reads the text.
    /// </summary>
    public void ChangeFieldStatus(DossierFieldType dossierFieldType, FieldStatus status, string clueKey = null)
    {
        Field field = GetFieldByType(dossierFieldType);

        // Not change data when set "worse" status
        if (field.Status > status)
            return;

        field.Status = status;
        switch (field.Status)
        {
            // Dialogue text replaces whatever was shown, and any clue link is dropped.
            case FieldStatus.FromDialogue:
                field.Text = GetFieldTextFromData(dossierFieldType);
                field.ClueKey = null;
                break;

            // Only the clue key is stored, so the existing text stays. Without a clueKey argument
            // it becomes null.
            case FieldStatus.FromVariance:
                field.ClueKey = clueKey;
                break;

            // Only the status changes here, and the text and clue key are kept.
            case FieldStatus.FromInterrogation:
                break;

            case FieldStatus.Empty:
                field.Text = null;
                field.ClueKey = null;
                break;
        }
    }

    /// <summary>
    /// Builds a lookup such as "S1_Age" from Key "S1". It returns column 1 of the first line, in
    /// file order, whose column 0 contains that string as a substring, and returns null when no
    /// line matches.
    /// </summary>
    private string GetFieldTextFromData(DossierFieldType dossierFieldType)
    {
        string fieldKey = $"{Key}_{dossierFieldType}";

        foreach (var line in Game.Instance.DossierDataFile)
        {
            var parts = line.Split(';');
            var fullFieldKey = parts[0];

            if (fullFieldKey.Contains(fieldKey))
            {
                return parts[1].Trim() ?? ""; // Ensure no leading/trailing spaces
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the stored Field object itself, so changes to it write straight into this entry. A
    /// type with no slot returns null.
    /// </summary>
    public Field GetFieldByType(DossierFieldType type)
    {
        Field field;

        switch (type)
        {
            case DossierFieldType.Name:
                field = Name;
                break;
            case DossierFieldType.Age:
                field = Age;
                break;
            case DossierFieldType.Occupation:
                field = Occupation;
                break;
            case DossierFieldType.LikePizza:
                field = LikePizza;
                break;
            case DossierFieldType.DislikePizza:
                field = DislikePizza;
                break;
            case DossierFieldType.Allergy:
                field = Allergy;
                break;
            case DossierFieldType.Hobbies_0:
                field = Hobbies[0];
                break;
            case DossierFieldType.Hobbies_1:
                field = Hobbies[1];
                break;
            case DossierFieldType.Hobbies_2:
                field = Hobbies[2];
                break;
            case DossierFieldType.Characteristic_0:
                field = Characteristic[0];
                break;
            case DossierFieldType.Characteristic_1:
                field = Characteristic[1];
                break;
            case DossierFieldType.Characteristic_2:
                field = Characteristic[2];
                break;
            case DossierFieldType.Testimony_0:
                field = Testimonies[0];
                break;
            case DossierFieldType.Testimony_1:
                field = Testimonies[1];
                break;
            case DossierFieldType.Testimony_2:
                field = Testimonies[2];
                break;
            case DossierFieldType.Testimony_3:
                field = Testimonies[3];
                break;
            case DossierFieldType.Testimony_4:
                field = Testimonies[4];
                break;
            case DossierFieldType.Testimony_5:
                field = Testimonies[5];
                break;
            case DossierFieldType.Testimony_6:
                field = Testimonies[6];
                break;
            default:
                field = null;
                break;
        }

        return field;
    }
}

[System.Serializable]
public class Field
{
    public FieldStatus Status;
    public string Text;
    public string ClueKey;

    public Field(FieldStatus status, string text = null)
    {
        Status = status;
        Text = text;
    }
}
