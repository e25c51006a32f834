// Empty < FromDialogue < FromVariance < FromInterrogation: a field's status may only rise.
public enum FieldStatus { Unknown, Default, Empty, FromDialogue, FromVariance, FromInterrogation }
