/*
 * Gold and koin bet amounts, as a subscribeLobby reply lists them.
 */
using System.Collections.Generic;

public class ListBet
{
    public List<int> gold;
    public List<int> koin;
}
