<%@ Control Language="C#" Inherits="UC_dropdownlist_mulu" %>
