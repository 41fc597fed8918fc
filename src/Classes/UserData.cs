using UnityEngine;

public class UserData
{
    public SavedData savedData;  //data saved on the device always

    public CurrentSession currentSession; //data saved in the current

    public UserData()
    {
        savedData = new SavedData();     //set saved data for the first time
        // Saved data is loaded before anything can read it. currentSession starts fresh for every
        // UserData.
        savedData.LoadData();            //load all the data stored                      
        currentSession = new CurrentSession();  //inits the data of the new session
    }
}
