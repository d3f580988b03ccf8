/*
 * Holds one remote user's ids, seat side and latest pose data; UpdateUserData and UserExit raise
 * events so listeners such as AvatarManager react.
 */
using System;

public class AvatarUser {
    
    public int remoteUserID;
    public int avatarID;
    public int sfsUserId;
    public bool isLeft;
    public CustomAvatarData data = new CustomAvatarData();
    public bool avatarCreated = true;
    
    
    public event Action<AvatarUser> OnDataUpdate = delegate { };
    public event Action OnUserExit = delegate { };

    public void UserExit() {
        OnUserExit();
    }

    public void UpdateUserData() {
        OnDataUpdate(this);
    }
    
    
}
