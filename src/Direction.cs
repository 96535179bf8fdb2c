/// <summary>
/// Two-member enum with explicit values, ANTIHORAIRE as 1 and HORAIRE as -1, so casting either
/// member to int gives a sign.
/// </summary>
public enum Direction
{ 
    ANTIHORAIRE = 1,  
    HORAIRE= -1   
}
