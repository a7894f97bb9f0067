/*
 * Clears all saved PlayerPrefs keys and values through one private static method.
 */
using UnityEngine;

    public class MenuItems
    {
        private static void NewMenuOption()
        {
            PlayerPrefs.DeleteAll();
        }    
    }
