/// <summary>
/// Records that hold only string fields: four named web strings, a user account (name and password
/// are filled for sign-in), a day's weather reading, and a weather description paired with an image
/// name.
/// </summary>
class WebUrl
{
    public string Regist;
    public string Advice;
    public string Weather;
    public string MapData;
}

class Regist
{
    public string userid;
    public string username;
    public string pwd;
    public string city;
    public string email;
    public string mobile;
};

class Weather
{
    public string cityname;
    public string date;
    public string winfo;
    public string htemperature;
    public string ltemperature;
    public string wind;
};

class Winfo
{
    public string winfo;
    public string png;
};
