/// <summary>
/// Names double as data text: charge rows parse into them and variance keys embed them.
/// </summary>
public enum DossierFieldType
{
    Empty, Name, Age, Occupation, LikePizza, DislikePizza, Allergy,
    Hobbies_0, Hobbies_1, Hobbies_2,
    Characteristic_0, Characteristic_1, Characteristic_2,
    Testimony_0, Testimony_1, Testimony_2, Testimony_3, Testimony_4, Testimony_5, Testimony_6
}
